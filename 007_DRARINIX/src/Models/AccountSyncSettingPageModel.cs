/*
 * Runs the mail sync setting flow as a state machine: each state's Execute picks the next state
 * and hands it to SetState, which disposes the old state and starts the new one without waiting.
 * The flow checks the SIM phone number and asks the provisioning service for settings. It may
 * pause for a web sign-in whose result URL returns through ExecuteUrl, and may ask the user to
 * confirm when the primary account is Exchange. It then migrates to an IMAP account. A FinishState
 * ends the flow and raises at most one of Canceled, Error or Finished. Initialize supplies missing
 * dependencies and starts the flow.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using DRARINIX.Account;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Models;
using DRARINIX.Common.Account;
using DRARINIX.ImapProvisioning;
using DRARINIX.Resources;
using Reactive.Bindings;
using Unity;
using DRARINIX.Common;
using BelriVo.Core;
using BelriVo.Core.Protocol;

namespace DRARINIX.Models
{
    public class AccountSyncSettingPageModel : IAccountSyncSettingPageModel, IDisposable
    {
        internal IDeviceInformationUtil DeviceInfo { get; set; }
        internal IProvisioningClient ImapProvisioningClient { get; set; }
        internal IAccountMigration AccountMigration { get; set; }
        internal AccountManager AccountManager { get; set; }

        public event Action Canceled;
        public event Action<AccountSyncSettingErrorInfo> Error;
        public event Action<AccountSyncSettingInfo> Finished;
        public event WebAuthRequestHandler WebAuthRequested;

        /// <summary>
        /// Set true around the SIM wait and each provisioning request, and set false once a
        /// response arrives or a state's Execute fails.
        /// </summary>
        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Asks the user to confirm; SyncSettingConfirmState treats a null handler, or any answer
        /// other than true, as a cancel.
        /// </summary>
        public SyncSettingConfirmHandler ConfirmSyncSettingAsync { get; set; }

        public void Initialize()
        {
            // Keeps any dependency already assigned and creates defaults only for those still
            // null, so a dependency must be set before this call to take effect.
            this.DeviceInfo = this.DeviceInfo ?? DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            this.ImapProvisioningClient = this.ImapProvisioningClient ?? new ProvisioningClient();
            this.AccountMigration = this.AccountMigration ?? new AccountMigration();
            this.AccountManager = this.AccountManager ?? new AccountManager();
            this.SetState(new InitialState());
        }

        public Task ExecuteUrl(string url)
        {
            // Forwards a URL from the web sign-in to the current state, and among these states
            // only CheckAccountSyncSettingState acts on it. Before Initialize there is no state,
            // so a completed task is returned. Exceptions from this path go to the caller, not
            // through RunStateAsync.
            return this._state?.ExecuteUrl(this, url) ?? Task.FromResult(0);
        }

        AccountSyncState _state;

        void SetState(AccountSyncState state)
        {
            // States are compared by reference and each transition creates a new instance, so this
            // only rejects re-entering the very same object.
            if (this._state == state) throw new ArgumentException();
            this._state?.Dispose();
            this._state = state;
            // Not awaited: the new state's Execute runs synchronously up to its first await, so
            // states without awaits run nested inside the caller's SetState.
            _ = this.RunStateAsync(state);
        }

        /// <summary>
        /// Ends the flow with an error when a state other than FinishState fails.
        /// </summary>
        async Task RunStateAsync(AccountSyncState state)
        {
            // Any failure in a state other than FinishState ends the flow with the offline error
            // message. The filter stops a throwing FinishState, such as one whose event handler
            // throws, from scheduling yet another FinishState.
            try
            {
                await state.Execute(this);
            }
            catch (Exception) when (!(state is FinishState))
            {
                this.IsLoading.Value = false;
                this.SetState(new FinishState(Result.Error, new AccountSyncSettingErrorInfo { Message = DrarinixResources.ProvErrorOffline, ButtonText = DrarinixResources.ProvErrorClose }));
            }
        }

        public void Dispose()
        {
            // Disposing the current state releases its Disposables; clearing the handler makes a
            // confirm step that has not yet asked end as Canceled.
            this._state?.Dispose();
            this.ConfirmSyncSettingAsync = null;
        }

        enum Result
        {
            Finished,
            Canceled,
            Error,
        }

        abstract class AccountSyncState : IDisposable
        {
            public abstract Task Execute(AccountSyncSettingPageModel owner);

            /// <summary>
            /// Only a state that waits for a sign-in result overrides this; in any other state the
            /// URL is ignored.
            /// </summary>
            public virtual Task ExecuteUrl(AccountSyncSettingPageModel owner, string url) => Task.CompletedTask;

            /// <summary>
            /// Per-state subscriptions, released when SetState replaces the state or the owner is
            /// disposed.
            /// </summary>
            protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

            public virtual void Dispose()
            {
                this.Disposables.Dispose();
            }
        }

        class InitialState : AccountSyncState
        {
            public override Task Execute(AccountSyncSettingPageModel owner)
            {
                return TaskUtil.RunSync(() => {
                    owner.SetState(new CheckAccountSyncSettingState());
                });
            }
        }

        class CheckAccountSyncSettingState : AccountSyncState
        {
            public override async Task Execute(AccountSyncSettingPageModel owner)
            {
                owner.IsLoading.Value = true;

                // IMAPプロビジョニングからの返却に電話番号が必要なので、SIMが読み込まれるまでは処理を進めない
                var line1Number = await owner.DeviceInfo.AwaitSimStateReady(TimeSpan.FromSeconds(10))
                    ? owner.DeviceInfo.GetLine1Number()
                    : null;
                // An empty number covers both a SIM that did not become ready within 10 seconds
                // and one that reports no number; either case ends with the no-UIM error.
                if (string.IsNullOrEmpty(line1Number))
                {
                    owner.IsLoading.Value = false;
                    owner.SetState(new FinishState(
                        Result.Error,
                        new AccountSyncSettingErrorInfo
                        {
                            Message = DrarinixResources.ErrorNoUim, ButtonText = DrarinixResources.ProvErrorClose
                        }));
                    return;
                }

                // Posts the number to provisioning; the reply is either the final settings or a
                // request for web sign-in.
                var response = await owner.ImapProvisioningClient.ExecutePostMailUseSettingAsync(line1Number);

                owner.IsLoading.Value = false;

                await this.HandleResponse(response, owner);
            }

            /// <summary>
            /// Resumes after the web sign-in. A null URL ends the flow as Canceled. Any other URL
            /// is fetched, and its response is handled like the first one, so the flow can go
            /// through sign-in again.
            /// </summary>
            public override async Task ExecuteUrl(AccountSyncSettingPageModel owner, string url)
            {
                if (url == null)
                {
                    owner.SetState(new FinishState(Result.Canceled));
                    return;
                }

                owner.IsLoading.Value = true;

                var response = await owner.ImapProvisioningClient.ExecuteGetMailUseSettingAsync(url);

                owner.IsLoading.Value = false;

                await this.HandleResponse(response, owner);
            }

            async Task HandleResponse(ProvisioningResponse<ImapProvisioning.Models.SettingResponse> response, AccountSyncSettingPageModel owner)
            {
                switch (response.ResponseCode)
                {
                    case ResponseCode.Success:
                        // An Exchange primary account needs confirmation first. Any other primary
                        // account, including none, goes straight to migration, possibly with a
                        // null account.
                        var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(owner.AccountManager);
                        if (primaryAccount != null && primaryAccount.ProtocolType == ProtocolType.Exchange)
                        {
                            owner.SetState(new SyncSettingConfirmState(primaryAccount, response.Response));
                        }
                        else
                        {
                            owner.SetState(new SyncSettingDoneState(primaryAccount, response.Response));
                        }
                        break;
                    case ResponseCode.Ok:
                        // The state is left unchanged, so the URL that the sign-in produces comes
                        // back through ExecuteUrl to this same state.
                        owner.WebAuthRequested?.Invoke(response.AuthBaseUrl, response.RawContent);
                        break;
                    case ResponseCode.CannotUseImap:
                        owner.SetState(new FinishState(
                            Result.Error,
                            new AccountSyncSettingErrorInfo
                            {
                                Message = DrarinixResources.ProvErrorCannotUserImap,
                                ButtonText = DrarinixResources.ProvErrorClose
                            })
                        );
                        break;
                    default:
                        // A null response body is shown as the offline error; otherwise the
                        // response code's integer value fills the error-code message format.
                        var additionalButtonName = response.Response == null
                            //0428526: オフライン状態で「メールを設定する」ボタンを押した場合、ネットワークエラーを表示して下さい。
                            ? DrarinixResources.ProvErrorOffline
                            : string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)response.ResponseCode);
                        owner.SetState(new FinishState(
                            Result.Error,
                            new AccountSyncSettingErrorInfo
                            {
                                Message = additionalButtonName,
                                ButtonText = DrarinixResources.ProvErrorClose
                            })
                        );
                        break;
                }
            }
        }

        class SyncSettingConfirmState : AccountSyncState
        {
            readonly IAccount _primaryAccount;
            readonly ImapProvisioning.Models.SettingResponse _accountInfo;

            internal SyncSettingConfirmState(IAccount primaryAccount, ImapProvisioning.Models.SettingResponse accountInfo)
            {
                this._primaryAccount = primaryAccount;
                this._accountInfo = accountInfo;
            }

            public override async Task Execute(AccountSyncSettingPageModel owner)
            {
                // Without a handler the answer is null; null and false both end as Canceled, and
                // only true continues to migration.
                var isAccept = owner.ConfirmSyncSettingAsync != null
                    ? await owner.ConfirmSyncSettingAsync(DrarinixResources.ProvSyncSettingConfirmMessage, DrarinixResources.ProvSettingAccept, DrarinixResources.ProvSettingCancel)
                    : (bool?)null;
                if (isAccept == true)
                {
                    owner.SetState(new SyncSettingDoneState(this._primaryAccount, this._accountInfo));
                }
                else
                {
                    owner.SetState(new FinishState(Result.Canceled));
                }
            }
        }

        class SyncSettingDoneState : AccountSyncState
        {
            readonly IAccount _primaryAccount;
            readonly ImapProvisioning.Models.SettingResponse _accountInfo;

            internal SyncSettingDoneState(IAccount primaryAccount, ImapProvisioning.Models.SettingResponse accountInfo)
            {
                this._primaryAccount = primaryAccount;
                this._accountInfo = accountInfo;
            }

            public override async Task Execute(AccountSyncSettingPageModel owner)
            {
                // A failure in migration propagates to RunStateAsync and ends the flow as the
                // offline error.
                var newAccount = await owner.AccountMigration.MigrateToImapAccountAsync(this._primaryAccount, this._accountInfo);

                var syncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
                syncBehavior.DoInitialSync(newAccount.NewAccount); //新アカウント取り込みに失敗してもIMAPプロビジョニング済みなのでキック

                // The done message is formatted with the provisioned mail address.
                owner.SetState(new FinishState(Result.Finished,
                    new AccountSyncSettingInfo
                    {
                        Account = newAccount.NewAccount,
                        ShowMessage = true,
                        Message = string.Format(DrarinixResources.ProvDoneMessage, this._accountInfo.MailAddr),
                    }));
            }
        }

        class FinishState : AccountSyncState
        {
            readonly Result _result;
            readonly AccountSyncSettingErrorInfo _errorInfo;
            readonly AccountSyncSettingInfo _accountInfo;

            /// <summary>
            /// Canceled and Error use this constructor and leave the account info at its default;
            /// Finished uses the other one and leaves the error info at its default.
            /// </summary>
            internal FinishState(Result result, AccountSyncSettingErrorInfo errorInfo = default(AccountSyncSettingErrorInfo))
            {
                this._result = result;
                this._errorInfo = errorInfo;
            }

            internal FinishState(Result result, AccountSyncSettingInfo accountInfo)
            {
                this._result = result;
                this._accountInfo = accountInfo;
            }

            public override Task Execute(AccountSyncSettingPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    // Raises only the event that matches the result; an event with no subscribers
                    // is skipped.
                    switch (this._result)
                    {
                        case Result.Finished:
                            owner.Finished?.Invoke(this._accountInfo);
                            break;
                        case Result.Canceled:
                            owner.Canceled?.Invoke();
                            break;
                        case Result.Error:
                            owner.Error?.Invoke(this._errorInfo);
                            break;
                    }
                });
            }
        }
    }

    public struct AccountSyncSettingInfo
    {
        public IAccount Account { get; internal set; }

        public bool ShowMessage { get; internal set; }

        public string Message { get; internal set; }
    }

    public struct AccountSyncSettingErrorInfo
    {
        public string Message { get; internal set; }

        public string ButtonText { get; internal set; }
    }
}
