/*
 * Drives the account-setting page by pairing Prism navigation with a page model that reports back
 * through the IAccountSettingModelCallback methods. The constructor registers this instance as the
 * model's callback. A New navigation then configures the model and calls Initialize. A Back
 * navigation either hands a returned URL to the model or moves on through the navigation handler.
 * The callbacks for web sign-in, finish, cancel and error turn model results into dialogs and
 * navigation. Finish, cancel and error first offer their result to
 * CloseAfterSetProvisioningResultIfNecessary, and when that returns true they stop without further
 * navigation.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Utility;
using DRARINIX.Extensions;
using DRARINIX.Models;
using DRARINIX.Provisioning;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// KDDI用アカウント設定画面ビューモデル。
    /// </summary>
    public class DrarinixAccountSettingPageViewModel : INavigationAware, IDisposable, IAccountSettingModelCallback
    {
        /// <summary>
        /// アカウント設定画面モデル。
        /// </summary>
        private IDrarinixAccountSettingPageModel _model;

        /// <summary>
        /// ナビゲーションサービス。
        /// </summary>
        private INavigationService _navigationService;

        /// <summary>
        /// ナビゲーションハンドラ。
        /// </summary>
        private INavigationHandler _navigationHandler;

        /// <summary>
        /// ダイアログサービス。
        /// </summary>
        private IPageDialogService _dialogService;

        /// <summary>
        /// 破棄可能オブジェクトをまとめて破棄するクラスのインスタンス。
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Loding中かを表す。
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<bool> IsLoading => _model.IsLoading.AddTo(_disposables);

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス。</param>
        /// <param name="navigationHandler">ナビゲーションハンドラ。</param>
        /// <param name="dialogService">ダイアログサービス。</param>
        /// <param name="model">アカウント設定画面モデル。</param>
        public DrarinixAccountSettingPageViewModel(INavigationService navigationService,
                                               INavigationHandler navigationHandler,
                                               IPageDialogService dialogService,
                                               IDrarinixAccountSettingPageModel model)
        {
            _navigationService = navigationService;
            _navigationHandler = navigationHandler;
            _dialogService = dialogService;
            _model = model;
            // This must happen before the model does any work, because every result the model
            // produces, including those started by Initialize, arrives through the callback
            // methods below.
            _model.Callback = this;
        }

        /// <summary>
        /// 画面遷移にからめて自身にデータを渡す場合に呼ばれるメソッド。
        /// </summary>
        /// <param name="parameters">受け取ったデータ。</param>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// 画面遷移にからめて自身にデータを渡す場合に呼ばれるメソッド。
        /// </summary>
        /// <param name="parameters">受け取ったデータ。</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Mode and server configuration type are copied from the navigation parameters
                // before Initialize, so they are in place when it runs.
                _model.Mode = parameters.GetAccountSettingMode();
                _model.ServerConfigurationType = parameters.GetServerConfigurationType();
                _model.Initialize();
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // On a return, for example back from SimpleWebAuthPage, a URL present in the
                // parameters is handed to the model to continue the flow.
                var url = parameters.GetUrl();
                if (url != null)
                {
                    _model.ExecuteUrl(url);
                }
                else
                {
                    // With no URL there is nothing to resume, so control passes to the handler's
                    // next page for a normal launch. The call is not awaited.
                    _navigationHandler.GotoNextPageAsync(LaunchAction.Normal, _navigationService);
                }
            }
        }

        /// <summary>
        /// 画面遷移前に呼ばれるメソッド。
        /// </summary>
        /// <param name="parameters">受け取ったデータ。</param>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// アカウント連携要求コールバック
        /// </summary>
        /// <param name="baseUrl">BaseUrl。</param>
        /// <param name="data">データ。</param>
        public void OnWebAuthRequested(string baseUrl, string data)
        {
            var param = new NavigationParameters()
                .SetBaseUrl(baseUrl)
                .SetData(data);
            // This follows the same route the details-page helper uses, so sign-in requests from
            // either page end on the same web page.
            _navigationService.NavigateAsync(nameof(DRARINIX.Views.SimpleWebAuthPage), param);
        }

        /// <summary>
        /// アカウント設定処理終了コールバック
        /// </summary>
        /// <param name="accountInfo">アカウント設定ページ情報。</param>
        public async void OnFinished(AccountSettingInfo accountInfo)
        {
            // The alert is shown only when the model asks for it, and the flow waits until the
            // user closes it.
            if (accountInfo.ShowMessage)
            {
                await Task.Delay(50);
                await _dialogService?.DisplayAlertAsync("", accountInfo.Message, AppResources.OK);
            }

            // プロビジョニングの設定画面経由時の呼び出しなら、連携規約等の実行ページに戻らず処理を終了する。
            if (_model.CloseAfterSetProvisioningResultIfNecessary(new ProvisioningConstants.Result(DrarinixAccountSettingPageModel.Result.Finished)))
            {
                // When the model reports that the provisioning flow was closed, the backup prompt
                // and home navigation are both skipped.
                return;
            }
            else if (await ShowBackupRestoreConfirmationDialog())
            {
                // アカウント設定完了後にバックアップ・リストア実行を促すダイアログで肯定ボタンが選択されたら、
                // バックアップ・リスト画面に遷移（バックアップ・リストア警告画面を省略）
                await _navigationService.NavigateAsync(nameof(Views.DrarinixRestorePage));
            }
            else
            {
                // 否定・キャンセルボタンが押されたら、ホーム画面に戻る
                await _navigationHandler.GotoNextPageAsync(LaunchAction.Normal, _navigationService);
            }
        }

        /// <summary>
        /// アカウント設定キャンセルコールバック
        /// </summary>
        public void OnCanceled()
        {
            // プロビジョニングの設定画面経由時の呼び出しなら、連携規約等の実行ページに戻らず処理を終了する。
            if (_model.CloseAfterSetProvisioningResultIfNecessary(new ProvisioningConstants.Result(DrarinixAccountSettingPageModel.Result.Canceled)))
            {
                // As in OnFinished, a provisioning call ends here with a Canceled result.
                return;
            }

            // The absolute URI, starting with "/", makes Prism rebuild the navigation stack as
            // NavigationPage followed by the address-portability page. The cancelled page is not
            // kept.
            _navigationService.NavigateAsync($"/NavigationPage/{nameof(DRARINIX.Views.ConfirmDrarinixAddressPortabilityPage)}");
        }

        /// <summary>
        /// 処理失敗コールバック
        /// </summary>
        /// <param name="errorInfo">エラーページ情報。</param>
        public async void OnError(AccountSettingErrorInfo errorInfo)
        {
            await Task.Delay(50);
            await _dialogService?.DisplayAlertAsync("", errorInfo.Message, AppResources.OK);

            // プロビジョニングの設定画面経由時の呼び出しなら、アプリを終了せず処理を終了する。
            if (_model.CloseAfterSetProvisioningResultIfNecessary(new ProvisioningConstants.Result(DrarinixAccountSettingPageModel.Result.Error)))
            {
                // In a provisioning call the error is recorded and the app stays open.
                return;
            }

            // アプリケーションを終了させる
            var applicationCloser = DependencyManager.Instance.Container.Resolve<IApplicationCloser>();
            // Outside provisioning, an error always ends the application after the alert has been
            // dismissed.
            applicationCloser.CloseApplication(true);
        }

        /// <summary>
        /// ダイアログを表示し、OK/Cancelが選択されたかを返す。
        /// </summary>
        /// <param name="title">タイトル。</param>
        /// <param name="message">メッセージ。</param>
        /// <param name="accept">OKボタンのタイトル。</param>
        /// <param name="cancel">Cancelボタンのタイトル。</param>
        /// <returns>OKが押された場合はTrueを返却し、Cancelが押された場合はFalseを返却する。またCancelがnullの場合自動的にTrueを返却する</returns>
        public async Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel = null)
        {
            await Task.Delay(50);
            // With a cancel label the user's choice is returned. For example, passing "OK" and
            // "Cancel" yields false when Cancel is tapped. Without a cancel label a single-button
            // alert is shown, and the result is always true once it closes.
            if (cancel != null)
            {
                return await _dialogService?.DisplayAlertAsync(title, message, accept, cancel);
            }

            await _dialogService?.DisplayAlertAsync(title, message, accept);
            return true;
        }

        /// <summary>
        /// アカウント設定完了時、すぐにバックアップ・リストアを実行するかどうかの確認のダイアログを表示する
        /// </summary>
        /// <returns>
        /// OKが選択された:true, それ以外(NGが選択されたか、ダイアログが非表示になったか):false
        /// </returns>
        public async Task<bool> ShowBackupRestoreConfirmationDialog()
        {
            // The four resource strings supply the title, message, accept label and skip label.
            // Only the accept button yields true, and skip yields false.
            return await _dialogService.DisplayAlertAsync(Resources.DrarinixResources.BackupRestoreConfirmationTitle,
                                                          Resources.DrarinixResources.BackupRestoreConfirmationMessage,
                                                          Resources.DrarinixResources.BackupRestoreConfirmationAccept,
                                                          Resources.DrarinixResources.BackupRestoreConfirmationSkip);
        }

        /// <summary>
        /// 画面遷移を行う
        /// </summary>
        /// <param name="navigationParameter">画面遷移パラメータ。</param>
        public async Task NavigateAsync(string navigationParameter)
        {
            // This thin pass-through lets callers outside the class navigate with this page's own
            // navigation service.
            await _navigationService.NavigateAsync(navigationParameter);
        }

        /// <summary>
        /// 破棄する。
        /// </summary>
        public void Dispose()
        {
            // The _disposables collection holds the model's IsLoading property, which each read of
            // IsLoading adds again. It is disposed before the model itself.
            _disposables.Dispose();
            _model.Dispose();
        }
    }
}
