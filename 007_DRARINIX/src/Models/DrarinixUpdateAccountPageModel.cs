/*
 * Re-provisions an existing mail account. StartUpdateAsync reads the device line number and picks
 * an executor from the account's protocol and service type: a Mimap settings flow, an IMAP request
 * for the device's own line, or an IMAP request for another line. Each outcome is reported through
 * Callback as finished, canceled, error or a web-authentication request. For web authentication,
 * the page loads the URL and user agent set by Initialize, then passes the redirect URL to
 * ExecuteUrlAsync. ExecuteUrlAsync continues with the executor kept from StartUpdateAsync, so
 * StartUpdateAsync must run first. The nested executors call the owner's private services and
 * notify methods directly.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Protocol;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using ImapConfig = DRARINIX.ImapProvisioning.ServerConfiguration;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;
using DRARINIX.Provisioning;
using DRARINIX.Resources;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using ResponseCode = DRARINIX.ImapProvisioning.ResponseCode;

namespace DRARINIX.Models
{
    /// <summary>
    /// アカウント情報更新ページのData Bindingモデル
    /// </summary>
    public class DrarinixUpdateAccountPageModel : IDrarinixUpdateAccountPageModel, IDisposable
    {
        /// <summary>
        /// Web認証時に遷移するURL
        /// </summary>
        public ReactiveProperty<Xamarin.Forms.WebViewSource> WebSource { get; } = new ReactiveProperty<Xamarin.Forms.WebViewSource>();

        /// <summary>
        /// Receives every outcome; while it is null, each notification is dropped, and Dispose sets
        /// it back to null.
        /// </summary>
        public IAccountSettingModelCallback Callback { get; set; }

        /// <summary>
        /// 電話番号取得Serviceインターフェース
        /// </summary>
       private IDeviceInformationUtil DeviceInformationUtil { get; }

        /// <summary>
        /// 設定ファイル取得サービス
        /// </summary>
        private IMimapSettingService MimapSettingService { get; }

        /// <summary>
        /// 認証ページのUserAgent
        /// </summary>
        public ReactiveProperty<string> UserAgent { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// IMAP Provisioning Serviceクライアント
        /// </summary>
        private IProvisioningClient ImapProvisioningClient { get; }

        /// <summary>
        /// アカウント切り替え処理
        /// </summary>
        private IAccountMigration AccountMigration { get; }

        private AccountManager AccountManager { get; }

        /// <summary>
        /// 購読情報一時保管用
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Set by StartUpdateAsync when the account type matches, then reused by ExecuteUrlAsync to
        /// handle the web-authentication redirect.
        /// </summary>
        private AccountUpdateExecutor _updateExetutor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DrarinixUpdateAccountPageModel()
        {
            // Resolves the device and Mimap services from the shared container and builds the
            // remaining collaborators directly.
            DeviceInformationUtil = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            MimapSettingService = DependencyManager.Instance.Container.Resolve<IMimapSettingService>();
            ImapProvisioningClient = new ProvisioningClient(null);
            AccountMigration = new AccountMigration();
            AccountManager = new AccountManager();
        }

        /// <summary>
        /// Lets all five collaborators be supplied by the caller instead of being resolved or
        /// constructed.
        /// </summary>
        internal DrarinixUpdateAccountPageModel(IDeviceInformationUtil deviceInfo, IMimapSettingService mimapSettingService, IProvisioningClient provisioningClient, IAccountMigration accountMigration, AccountManager accountManager)
        {
            DeviceInformationUtil = deviceInfo;
            MimapSettingService = mimapSettingService;
            ImapProvisioningClient = provisioningClient;
            AccountMigration = accountMigration;
            AccountManager = accountManager;
        }

        /// <summary>
        /// 設定更新
        /// </summary>
        /// <param name="account"></param>
        public async Task StartUpdateAsync(IAccount account)
        {
            // A null or empty line number ends the update with the no-UIM error before any
            // executor is chosen.
            var myTelNo = DeviceInformationUtil.GetLine1Number();
            if (string.IsNullOrEmpty(myTelNo))
            {
                NotifyError(DrarinixResources.ErrorNoUim);
                return;
            }
            
            if (account.ProtocolType == ProtocolType.Mimap && account.ServiceType == AccountServiceType.DocomoMail)
            {
                _updateExetutor = new MimapAccountUpdateExecutor();
            }
            else if (account.ProtocolType == ProtocolType.Imap4 && account.ServiceType == AccountServiceType.DocomoIMAP)
            {
                // string.Equals compares ordinally: a matching number updates the primary account,
                // and any other number, including a null TelNo, takes the sub-account path.
                if (string.Equals(myTelNo, account.TelNo))
                {
                    _updateExetutor = new ImapPrimaryAccountUpdateExecutor(myTelNo, account);
                }
                else
                {
                    _updateExetutor = new ImapSubAccountUpdateExecutor(myTelNo, account);
                }
            }

            // Reached with no executor when neither protocol and service combination matches,
            // which reports a fixed error message.
            if (_updateExetutor != null)
            {
                // For the Mimap flow this only starts the setting; its result arrives later
                // through the subscription.
                await _updateExetutor.ExecuteAsync(this);
            }
            else
            {
                NotifyError("auアカウントではありません。");
            }
        }
        
        /// <summary>
        /// 初期化
        /// コンストラクタから別メソッドに切り出し
        /// </summary>
        public void Initialize()
        {
            IAddressPortability addressPortability = DependencyManager.Instance.Container.Resolve<IAddressPortability>();

            // The user agent and the re-provisioning URL feed the web view that performs web
            // authentication.
            var imapConfig = ImapConfig.Current;
            UserAgent.Value = imapConfig.UserAgent;
            WebSource.Value = new Xamarin.Forms.UrlWebViewSource
            {
                Url = addressPortability.ReProvUrl
            };
        }

        /// <summary>
        /// Web認証後のリダイレクト処理
        /// </summary>
        /// <param name="url"></param>
        public async Task ExecuteUrlAsync(string url)
        {
            // A null URL, or a redirect arriving before any executor was chosen, is reported as a
            // cancellation.
            if (url == null || _updateExetutor == null)
            {
                NotifyCanceled();
                return;
            }

            await _updateExetutor.ExecuteUrlAsync(this, url);
        }

        /// <summary>
        /// The Mimap path uses the defaults and shows no message; both IMAP paths pass true with a
        /// formatted completion message.
        /// </summary>
        private void NotifyFinished(IAccount account, bool showMessage = false, string message = null)
        {
            Callback?.OnFinished(new AccountSettingInfo()
            {
                Account = account,
                ShowMessage = showMessage,
                Message = message
            });
        }

        private void NotifyCanceled()
        {
            Callback?.OnCanceled();
        }

        private void NotifyError(string message)
        {
            Callback?.OnError(new AccountSettingErrorInfo()
            {
                Message = message
            });
        }

        /// <summary>
        /// Ends the Mimap settings subscription held in Disposable and clears Callback, so later
        /// events produce no notifications.
        /// </summary>
        public void Dispose()
        {
            Disposable.Dispose();
            Callback = null;
        }

        /// <summary>
        /// Strategy for one update flow; the default ExecuteUrlAsync completes without doing
        /// anything, so redirects are ignored in the Mimap flow.
        /// </summary>
        private abstract class AccountUpdateExecutor
        {
            public abstract Task ExecuteAsync(DrarinixUpdateAccountPageModel owner);

            public virtual Task ExecuteUrlAsync(DrarinixUpdateAccountPageModel owner, string url)
            {
                return Task.FromResult(0);
            }
        }

        private class MimapAccountUpdateExecutor : AccountUpdateExecutor
        {
            private DrarinixUpdateAccountPageModel _owner;

            public override Task ExecuteAsync(DrarinixUpdateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    _owner = owner;
                    // Subscribing before StartProvSetting lets the handler see events raised once
                    // setting starts; adding the subscription to the owner's Disposable ties its
                    // lifetime to the page model.
                    _owner.MimapSettingService.Subscribe(OnMimapSettingFinished).AddTo(owner.Disposable);
                    _owner.MimapSettingService.StartProvSetting();
                });
            }

            private void OnMimapSettingFinished(MimapSettingEventValues ev)
            {
                switch (ev.Type)
                {
                    // On completion, the primary account is looked up and passed with the event's
                    // account to create or update the Mimap account; the resulting new account is
                    // reported without a message.
                    case MimapSettingEventType.Finished:
                        var result = TaskUtil.GetResult(async () =>
                        {
                            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_owner.AccountManager);
                            return await _owner.AccountMigration.CreateOrUpdateMimapAccountAsync(primaryAccount, ev.Account);
                        });

                        _owner.NotifyFinished(result.NewAccount);
                        break;
                    case MimapSettingEventType.Canceled:
                        _owner.NotifyCanceled();
                        break;
                    // Event types not listed in this switch produce no notification.
                    case MimapSettingEventType.NoUim:
                        _owner.NotifyError(DrarinixResources.ErrorNoUim);
                        break;
                    case MimapSettingEventType.PermissionDenial:
                        _owner.NotifyError(AppResources.PermissionDeniedForPhone);
                        break;
                }
            }
        }

        /// <summary>
        /// Shared IMAP flow: a POST with the line number starts provisioning, a GET on the redirect
        /// URL resumes it, and both responses go through HandleResponseAsync.
        /// </summary>
        private abstract class ImapAccountUpdateExecutor<TResponse> : AccountUpdateExecutor where TResponse : ResponseBase
        {
            /// <summary>
            /// アカウント情報更新
            /// </summary>
            /// <param name="owner"></param>
            /// <param name="response"></param>
            protected abstract Task UpdateAccountAsync(DrarinixUpdateAccountPageModel owner, TResponse response);

            protected string MyTelNo { get; }
            protected IAccount Account { get; }

            protected ImapAccountUpdateExecutor(string myTelNo, IAccount account)
            {
                MyTelNo = myTelNo;
                Account = account;
            }

            protected async Task HandleResponseAsync(DrarinixUpdateAccountPageModel owner, ProvisioningResponse<TResponse> response)
            {
                // Success applies the returned settings. Ok means the server wants web
                // authentication, so its base URL and raw content go to the callback. Any other
                // code is an error: with a response body the message includes the numeric code,
                // and without one the offline message is used.
                switch (response.ResponseCode)
                {
                    case ResponseCode.Success:
                        await UpdateAccountAsync(owner, response.Response);
                        break;
                    case ResponseCode.Ok:
                        owner.Callback?.OnWebAuthRequested(response.AuthBaseUrl, response.RawContent);
                        break;
                    default:
                        var message = response.Response != null
                            ? string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)response.ResponseCode)
                            : DrarinixResources.ProvErrorOffline;
                        owner.NotifyError(message);
                        break;
                }
            }
        }

        private class ImapPrimaryAccountUpdateExecutor : ImapAccountUpdateExecutor<SettingResponse>
        {
            internal ImapPrimaryAccountUpdateExecutor(string myTelNo, IAccount account) : base(myTelNo, account)
            {
            }

            public override async Task ExecuteAsync(DrarinixUpdateAccountPageModel owner)
            {
                // The primary line posts only the device's own number.
                var response = await owner.ImapProvisioningClient.ExecutePostMailUseSettingAsync(MyTelNo);
                await HandleResponseAsync(owner, response);
            }

            public override async Task ExecuteUrlAsync(DrarinixUpdateAccountPageModel owner, string url)
            {
                var response = await owner.ImapProvisioningClient.ExecuteGetMailUseSettingAsync(url);
                await HandleResponseAsync(owner, response);
            }

            protected override async Task UpdateAccountAsync(DrarinixUpdateAccountPageModel owner, SettingResponse response)
            {
                // The message inserts the mail address returned by the server into the completion
                // text.
                var account = await owner.AccountMigration.UpdateImapAccountAsync(Account, response);
                var message = string.Format(DrarinixResources.ProvDoneMessage, response.MailAddr);
                owner.NotifyFinished(account, true, message);
            }
        }

        private class ImapSubAccountUpdateExecutor : ImapAccountUpdateExecutor<CombiSetResponse>
        {
            internal ImapSubAccountUpdateExecutor(string myTelNo, IAccount account) : base(myTelNo, account)
            {
            }

            public override async Task ExecuteAsync(DrarinixUpdateAccountPageModel owner)
            {
                // The sub line posts both the device's number and the account's own number.
                var response = await owner.ImapProvisioningClient.ExecutePostCombiSetAsync(MyTelNo, Account.TelNo);
                await HandleResponseAsync(owner, response);
            }

            public override async Task ExecuteUrlAsync(DrarinixUpdateAccountPageModel owner, string url)
            {
                var response = await owner.ImapProvisioningClient.ExecuteGetCombiSetAsync(url);
                await HandleResponseAsync(owner, response);
            }

            protected override async Task UpdateAccountAsync(DrarinixUpdateAccountPageModel owner, CombiSetResponse response)
            {
                // The completion message uses the combined mail address from the response, not a
                // plain mail address.
                var account = await owner.AccountMigration.UpdateSubAccountAsync(Account, response);
                var message = string.Format(DrarinixResources.ProvDoneMessage, response.CombiMailAddr);
                owner.NotifyFinished(account, true, message);
            }
        }
    }
}
