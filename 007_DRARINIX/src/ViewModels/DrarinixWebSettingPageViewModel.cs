/*
 * Hosts a web-based account settings page whose work is done by the page model. WebView load
 * events reach the model through the two commands, and a first-time navigation initializes the
 * model. The model's outcome comes back through the callback methods, which show an alert where
 * needed and navigate back using the base class's NavigationService. Web authentication and
 * further navigation requests are ignored on this page.
 */
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.CustomViews;
using DRARINIX.Models;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DRARINIX.ViewModels
{
    [Preserve(AllMembers = true)]
    public class DrarinixWebSettingPageViewModel : CustomNavigationViewModelBase,
                                              INavigationAware,
                                              IDisposable,
                                              IAccountSettingModelCallback
    {
        private IPageDialogService _dialogService;

        private IDrarinixWebSettingPageModel _model;

        /// <summary>
        /// Each read hands back the model's property after adding it to _disposables, which its
        /// field initializer creates before the constructor runs.
        /// </summary>
        public ReactiveProperty<WebViewSource> WebSource => _model.WebSource.AddTo(_disposables);
        public ReactiveProperty<string> UserAgent => _model.UserAgent.AddTo(_disposables);
        public ReactiveProperty<bool> IsLoading => _model.IsLoading.AddTo(_disposables);

        public Command<string> LoadStartedCommand { get; }
        public Command<WebPageData> LoadFinishedCommand { get; }

        private CompositeDisposable _disposables = new CompositeDisposable();

        public DrarinixWebSettingPageViewModel(INavigationService navigationService,
                                           IPageDialogService dialogService,
                                           IDrarinixWebSettingPageModel model)
            : base(navigationService)
        {
            _dialogService = dialogService;

            _model = model;
            // From here on the model reports its results through OnFinished, OnCanceled and
            // OnError below.
            _model.Callback = this;

            // The commands forward load events to the model; the started URL is dropped, and only
            // the finished page's Content is passed on.
            LoadStartedCommand = new Command<string>(OnLoadStarted);
            LoadFinishedCommand = new Command<WebPageData>(OnLoadFinished);
        }

        #region INavigationAware

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {

            switch (parameters.GetNavigationMode())
            {
                // Only a new navigation initializes the model; arriving by any other mode leaves
                // its state as it was.
                case NavigationMode.New:
                    /// 新規遷移の場合は初期化を行う。
                    _model.Initialize();
                    break;
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
        #endregion

        /// <summary>
        /// WebViewのLoadStartedイベント
        /// </summary>
        private void OnLoadStarted(string url)
        {
            _model.OnLoadStarted();
        }

        /// <summary>
        /// WebViewのLoadFinishedイベント
        /// </summary>
        private void OnLoadFinished(WebPageData pageData)
        {
            _model.OnLoadFinished(pageData.Content);
        }
        #region IAccountSettingModelCallback

        /// <summary>
        /// 設定変更が正常に終了した時の処理
        /// </summary>
        public async void OnFinished(AccountSettingInfo accountInfo)
        {
            if (accountInfo.ShowMessage)
                await _dialogService.DisplayAlertAsync("", accountInfo.Message, AppResources.OK);

            // Navigation back happens after the optional message dialog is closed.
            await this.NavigationService.GoBackAsync();
        }

        public void OnCanceled()
        {
            // Goes back without awaiting the navigation.
            this.NavigationService.GoBackAsync();
        }

        /// <summary>
        /// 設定変更でエラーが発生した時の処理
        /// </summary>
        public async void OnError(AccountSettingErrorInfo errorInfo)
        {
            await _dialogService.DisplayAlertAsync("", errorInfo.Message, DRARINIX.Resources.DrarinixResources.ProvErrorClose);

            await this.NavigationService.GoBackAsync();
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel = null)
        {
            // Returns false immediately without showing anything.
            return Task.FromResult(false);
        }

        public void OnWebAuthRequested(string baseUrl, string content)
        {
            /// このページからWeb認証は起動しない
        }

        /// <summary>
        /// Ignores the requested path and completes at once.
        /// </summary>
        public async Task NavigateAsync(string navigationParameter)
        {
        }



        #endregion
        public void Dispose()
        {
            // The model is disposed first, then every property gathered by the reactive getters.
            _model.Dispose();
            _disposables.Dispose();
        }
    }
}
