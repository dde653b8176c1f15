/*
 * Hosts an account-update web flow. The page model does the work and reports back through the
 * callback interface that this view model implements, and the view model turns those reports into
 * alerts and back navigation. A new navigation starts the update for the account passed in, while
 * any other navigation mode opens the URL found in the parameters. Web authentication and further
 * page requests are pushed modally.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Extensions;
using DRARINIX.Extensions;
using DRARINIX.Models;
using DRARINIX.Resources;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace DRARINIX.ViewModels
{
    [Preserve(AllMembers = true)]
    public class DrarinixUpdateAccountPageViewModel : INavigationAware, INavigatedAware, INavigatingAware, IAccountSettingModelCallback, IDisposable
    {
        /// <summary>
        /// PrismのNavigationクラスへの参照
        /// </summary>
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        private IDrarinixUpdateAccountPageModel _model;

        private CompositeDisposable _disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// Each read returns the model's property and also adds it to _disposable.
        /// </summary>
        public ReactiveProperty<Xamarin.Forms.WebViewSource> WebSource => _model.WebSource.AddTo(_disposable);
        public ReactiveProperty<string> UserAgent => _model.UserAgent.AddTo(_disposable);

        public DrarinixUpdateAccountPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDrarinixUpdateAccountPageModel model)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            _model = model;
            // Registering as Callback routes the model's finished, canceled, error, web-auth and
            // navigation requests to the methods below.
            _model.Callback = this;
            _model.AddTo(_disposable);
        }


        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            switch (parameters.GetNavigationMode())
            {
                case NavigationMode.New:
                    /// 新規ページの場合はアカウントの更新を開始する。
                    var account = parameters.GetAccount();
                    // The call is not awaited, so the update keeps running while navigation
                    // completes, and its outcome arrives later through the callback methods.
                    _model.StartUpdateAsync(account);
                    break;
                default:
                    {
                        /// それ以外の場合はパラメータで指定された遷移ページを開く。
                        var url = parameters.GetUrl();
                        _model.ExecuteUrlAsync(url);
                        break;
                    }
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public async void OnFinished(AccountSettingInfo accountInfo)
        {
            // The message dialog is shown only when the model asks for it; navigation back happens
            // in either case, after the dialog closes.
            if (accountInfo.ShowMessage)
                await _dialogService.DisplayAlertAsync("", accountInfo.Message, BelriVo.Core.UI.Resources.AppResources.OK);

            await _navigationService.GoBackAsync();
        }

        public void OnCanceled()
        {
            // Goes back without awaiting, so the caller is not held up by the navigation.
            _navigationService.GoBackAsync();
        }

        public async void OnError(AccountSettingErrorInfo errorInfo)
        {
            await _dialogService.DisplayAlertAsync("", errorInfo.Message, DrarinixResources.ProvErrorClose);

            await _navigationService.GoBackAsync();
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel = null)
        {
            // Answers false at once without showing any dialog.
            return Task.FromResult(false);
            /// KDDIモデルでは実装しない。
        }

        public void OnWebAuthRequested(string baseUrl, string content)
        {
            var parameter = new NavigationParameters().SetBaseUrl(baseUrl).SetData(content);
            // The base URL and content travel as navigation parameters to the modal web-auth page.
            _navigationService.NavigateAsync("SimpleWebAuthPage", parameter, useModalNavigation: true);
        }

        public async Task NavigateAsync(string navigationParameter)
        {
            await _navigationService.NavigateAsync(navigationParameter, useModalNavigation: true);
        }

        public void Dispose()
        {
            // Disposes the model, which the constructor also added to _disposable.
            _model.Dispose();
        }

    }
}
