/*
 * Connects the account sync settings page to its model, which drives the flow and reports back
 * through events that this view model turns into dialogs and navigation. Arriving on the page
 * fresh initializes the model. Any other arrival, such as coming back from the web auth page,
 * passes the URL carried in the navigation parameters to the model. A web auth request pushes
 * SimpleWebAuthPage with the base URL and data, and finish, cancel and error each end by going
 * back. The model sits in the disposal collection, so disposing this view model also disposes the
 * model and detaches the handlers.
 */
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Extensions;
using DRARINIX.Models;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// アカウン同期設定画面用ビューモデル
    /// </summary>
    public class AccountSyncSettingPageViewModel : CustomNavigationViewModelBase, INavigationAware, INavigatedAware, INavigatingAware, System.IDisposable
    {
        /// <summary>
        /// ナビゲーションハンドラ <see cref="INavigationHandler"/>
        /// </summary>
        private INavigationHandler _navigationHandler;

        /// <summary>
        /// ダイアログサービス <see cref="IPageDialogService"/>
        /// </summary>
        private IPageDialogService _dialogService;

        /// <summary>
        /// ページモデル <see cref="IAccountSyncSettingPageModel"/>
        /// </summary>
        private IAccountSyncSettingPageModel _model;
      
        /// <summary>
        /// 破棄管理フラグ
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// ストリーム登録用コレクション
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// ローディング中モードの有効状態アクセサ
        /// </summary>
        public ReactiveProperty<bool> IsLoading => _model.IsLoading.AddTo(_disposable);

        /// <summary>
        /// モデルを参照するViewModelのコンストラクタ
        /// </summary>
        /// <param name="navigationService"><inheritdoc /></param>
        /// <param name="model"><see cref="IAccountSyncSettingPageModel"/></param>
        public AccountSyncSettingPageViewModel(INavigationService navigationService, INavigationHandler navigationHandler, IPageDialogService pageDialogService, IAccountSyncSettingPageModel model)
        :base(navigationService)
        {
            _navigationHandler = navigationHandler;
            _dialogService = pageDialogService;
            // AddTo puts the model into _disposable and returns it, so the model's lifetime ends
            // with this view model's Dispose.
            _model = model.AddTo(_disposable);

            // モデルからのイベントハンドラを登録
            _model.Finished += OnFinished;
            _model.Canceled += OnCanceled;
            _model.Error += OnError;

            _model.WebAuthRequested += RequestSimpleWebAuth;
            // This is an assignment, not an event subscription, so the model holds exactly this
            // one callback, which lets it await the user's yes or no from a dialog.
            _model.ConfirmSyncSettingAsync = ConfirmSyncSettingAsync;
        }

        /// <inheritdoc/>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        /// <inheritdoc/>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            var mode = parameters.GetNavigationMode();
            // New means the page was just pushed. Every other mode is treated as a return carrying
            // a URL, for example the result of the web auth page.
            if(mode == NavigationMode.New)
            {
                //ページ移動してきた場合は初期化
                _model.Initialize();
            }
            else
            {
                var url = parameters.GetUrl();
                // The model receives whatever URL the parameters hold and decides how to continue
                // the sync setup from it.
                _model.ExecuteUrl(url);
            }
        }

        /// <inheritdoc/>
        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);

            System.GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                // Disposing the collection disposes the model first; the handlers are then
                // detached from that same instance so it no longer refers back to this view model.
                _disposable.Dispose();

                _model.Finished -= OnFinished;
                _model.Canceled -= OnCanceled;
                _model.Error -= OnError;

                _model.WebAuthRequested -= RequestSimpleWebAuth;
            }
        }

        /// <summary>
        /// ファイナライザメソッド
        /// </summary>
        ~AccountSyncSettingPageViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// 汎用認証画面起動時の処理<see cref="IAccountSyncSettingPageModel.WebAuthRequested"/>
        /// </summary>
        /// <param name="baseUrl">画面に表示するURL</param>
        /// <param name="data">画面から受け取る認可コードを含むURL名</param>
        private void RequestSimpleWebAuth(string baseUrl, string data)
        {
            var parameters = new NavigationParameters();
            parameters.SetBaseUrl(baseUrl);
            parameters.SetData(data);
            // The navigation task is discarded, so this handler returns before SimpleWebAuthPage
            // is shown, and a navigation failure is not observed here.
            _ = NavigationService.NavigateAsync(nameof(Views.SimpleWebAuthPage), parameters);
        }

        /// <summary>
        /// 完了イベントのハンドラ
        /// </summary>
        /// <param name="accountInfo"><see cref="AccountSyncSettingInfo"/></param>
        internal async void OnFinished(AccountSyncSettingInfo accountInfo)
        {
            // The message dialog appears only when ShowMessage is set; with or without it, the
            // page goes back once the dialog, if any, is closed.
            if (accountInfo.ShowMessage)
            {
                await _dialogService.DisplayAlertAsync("", accountInfo.Message, AppResources.OK);
            }
            _ = NavigationService.GoBackAsync();
        }

        /// <summary>
        /// キャンセルイベントのハンドラ
        /// </summary>
        internal void OnCanceled()
        {
            _ = NavigationService.GoBackAsync();
        }

        /// <summary>
        /// エラー通知イベントのハンドラ
        /// </summary>
        /// <param name="errorInfo"><see cref="AccountSyncSettingErrorInfo "/></param>
        internal async void OnError(AccountSyncSettingErrorInfo errorInfo)
        {
            // This uses the three-argument overload, so there is one button labelled with
            // errorInfo.ButtonText; going back waits until the user taps it.
            await _dialogService.DisplayAlertAsync("", errorInfo.Message, errorInfo.ButtonText);
            _ = NavigationService.GoBackAsync();
        }

        /// <inheritdoc cref="IAccountSyncSettingPageModel.ConfirmSyncSettingAsync"/>
        private Task<bool> ConfirmSyncSettingAsync(string message, string accept, string cancel)
        {
            // The task yields true when the accept button is tapped and false for cancel, and the
            // model uses that answer to decide whether to proceed.
            return _dialogService.DisplayAlertAsync("", message, accept, cancel);
        }
    }
}
