/*
 * Runs web-based account setup as a state machine. Initialize resolves any dependency that was not
 * set beforehand, loads the primary account and enters InitialState. Each SetState disposes the
 * previous state and runs the new one's Execute. WebView load callbacks go to whichever state is
 * current. InitialState waits for the SIM and picks the IMAP or Mimap path by service type. The
 * IMAP path posts the phone number to a settings page, and on success updates the account. The
 * Mimap path hands over to a setting service. Every path ends in FinishState, which reports to
 * Callback.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.ProfileIcon;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using DRARINIX.Provisioning;
using DRARINIX.ImapProvisioning.Models;
using DRARINIX.CustomViews;
using Unity;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using Xamarin.Forms;

namespace DRARINIX.Models
{
    /// <summary>
    /// The WebView page calls OnLoadStarted and OnLoadFinished, and the account setting screen
    /// receives the outcome through Callback.
    /// </summary>
    public class DrarinixWebSettingPageModel
        : IDisposable, IDrarinixWebSettingPageModel
    {
        /// <summary>
        /// The current state. It is null until Initialize runs, and load callbacks are ignored
        /// while it is null.
        /// </summary>
        private State _state;

        #region Propeties

        /// <summary>
        /// These dependencies are internal and settable, so they can be set before Initialize,
        /// which fills in only the ones still null.
        /// </summary>
        internal IMimapSettingService MimapSettingService { get; set; }
        internal IDeviceInformationUtil DeviceInfo { get; set; }
        internal AccountManager AccountManager { get; set; }
        internal IAccountMigration AccountMigration { get; set; }
        /// <summary>
        /// Loaded once in Initialize and read by InitialState and UpdateImapAccountState. It may be
        /// null.
        /// </summary>
        private IAccount Account { get; set; }

        /// <summary>
        /// WebView用のDataSource
        /// </summary>
        public ReactiveProperty<WebViewSource> WebSource { get; } = new ReactiveProperty<WebViewSource>();
        /// <summary>
        /// WebView用のUA
        /// </summary>
        public ReactiveProperty<string> UserAgent { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// Progresso非表示用
        /// </summary>
        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();
        #endregion

        /// <summary>
        /// アカウント設定画面から呼ばれるコールバック
        /// </summary>
        public IAccountSettingModelCallback Callback { get; set; }

        /// <summary>
        /// Nothing is set up here. Initialize has to be awaited before the page is used.
        /// </summary>
        public DrarinixWebSettingPageModel()
        {
        }

        public async Task Initialize()
        {
            // The ?? keeps any instance that was set earlier and resolves or creates the rest.
            MimapSettingService = MimapSettingService ?? DependencyManager.Instance.Container.Resolve<IMimapSettingService>();
            DeviceInfo = DeviceInfo ?? DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            AccountManager = AccountManager ?? new AccountManager();
            AccountMigration = AccountMigration ?? new AccountMigration();

            // This must come before SetState, because InitialState reads owner.Account.
            Account = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);
            SetState(new InitialState());
        }

        #region WebView callbacks

        public void OnLoadStarted()
        {
            // Load events that arrive before Initialize, or after the current state has been
            // cleared, are dropped by the null check.
            _state?.OnLoadStarted(this);
        }

        public void OnLoadFinished(string content)
        {
            // The loaded page content goes to the current state. Only ImapSettingState reacts to
            // it.
            _state?.OnLoadFinished(this, content);
        }

        #endregion

        #region State processing

        private void SetState(State state)
        {
            // Passing the current state instance again throws, so every transition needs a new
            // state object.
            if (_state == state)
            {
                throw new ArgumentException();
            }
            // The old state is disposed first, which ends its subscriptions, for example
            // MimapSettingState's service subscription.
            _state?.Dispose();
            // Assigned before Execute, so that a SetState called from inside Execute disposes and
            // replaces this state in turn.
            _state = state;
            // The returned Task is not awaited. Any exception in an async Execute is observed
            // separately and ends the setup with an error while that state is still current.
            ObserveExecute(state, _state.Execute(this));
        }

        private async void ObserveExecute(State state, Task task)
        {
            try
            {
                await task;
            }
            catch (Exception)
            {
                // The error is turned into a FinishState only when the failed state is still
                // current, so a later transition is not overridden. A failing FinishState is not
                // retried, which prevents an endless loop.
                if (_state == state && !(state is FinishState))
                {
                    SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                    {
                        Message = Resources.DrarinixResources.ProvErrorOffline
                    }));
                }
            }
        }

        #region DrarinixWebSettingPageModel.State

        /// <summary>
        /// Base class for every state. Disposables collects subscriptions that must end when the
        /// state is replaced.
        /// </summary>
        private abstract class State : IDisposable
        {
            protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

            /// <summary>
            /// Runs once, as soon as SetState makes this state current.
            /// </summary>
            public abstract Task Execute(DrarinixWebSettingPageModel owner);
            public virtual void OnLoadStarted(DrarinixWebSettingPageModel owner)
            {
            }
            public virtual void OnLoadFinished(DrarinixWebSettingPageModel owner, string content)
            {
            }
            public virtual void Dispose()
            {
                Disposables.Dispose();
            }
        }

        private class InitialState : State
        {
            public async override Task Execute(DrarinixWebSettingPageModel owner)
            {
                // IMSIの取得失敗に時間がかかる端末がある
                owner.IsLoading.Value = true;
                // Waits up to 10 seconds for the SIM. A false result ends setup with the no-UIM
                // error.
                var hasSim = await owner.DeviceInfo.AwaitSimStateReady(TimeSpan.FromSeconds(10));
                // The spinner is cleared before branching, because every later state manages it on
                // its own.
                owner.IsLoading.Value = false;

                if (!hasSim)
                {
                    owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                    {
                        Message = Resources.DrarinixResources.ErrorNoUim
                    }));
                    return;
                }

                var account = owner.Account;
                // A missing primary account, and any service type other than ImapDrarinix or Mimap,
                // both end in an error. Nothing is ever loaded in those cases.
                if (account == null)
                {
                    owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                    {
                        Message = "アカウントが設定されていません。"
                    }));
                }
                else if (account.ServiceType == AccountServiceType.ImapDrarinix)
                {
                    owner.SetState(new ImapSettingState());
                }
                else if (account.ServiceType == AccountServiceType.Mimap)
                {
                    owner.SetState(new MimapSettingState());
                }
                else
                {
                    owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                    {
                        Message = "auアカウントが設定されていません。"
                    }));
                }
            }
        }

        /// <summary>
        /// IMAP path: builds a POST request that carries the phone number, and then interprets each
        /// page the WebView loads.
        /// </summary>
        private class ImapSettingState : State
        {
            public override Task Execute(DrarinixWebSettingPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    var no = owner.DeviceInfo.GetLine1Number();
                    // A null or empty number is treated like a missing UIM. The state finishes
                    // with an error and no page is loaded.
                    if (string.IsNullOrEmpty(no))
                    {
                        owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                        {
                            Message = Resources.DrarinixResources.ErrorNoUim
                        }));
                        return;
                    }

                    // The phone number becomes the JSON body that is posted to the settings page.
                    var data = ImapProvisioning.Models.JsonConvertHelper.Serialize(new RequestBase
                    {
                        TelNo = no
                    });

                    // The user agent is set before the web source, and both values come from the
                    // current IMAP provisioning configuration.
                    var settings = ImapProvisioning.ServerConfiguration.Current;
                    owner.UserAgent.Value = settings.UserAgent;
                    owner.WebSource.Value = new PostWebViewSource
                    {
                        Url = settings.SettingUri,
                        PostData = data
                    };
                });
            }

            public override void OnLoadStarted(DrarinixWebSettingPageModel owner)
            {
                // The spinner appears for each page load. It is hidden again only by a page
                // without a result code, or by the state that follows.
                owner.IsLoading.Value = true;
            }

            public override void OnLoadFinished(DrarinixWebSettingPageModel owner, string content)
            {
                var response = ImapProvisioning.WebResponseParser.Parse<SettingResponse>(content);
                // A page that cannot be parsed, or that has no result code, counts as an
                // intermediate page. The spinner is hidden, the state stays the same and the next
                // load is awaited.
                if (response?.ResultCode == null)
                {
                    owner.IsLoading.Value = false;
                    return;
                }
                HandleResponse(owner, response);
            }

            private void HandleResponse(DrarinixWebSettingPageModel owner, SettingResponse response)
            {
                // Success moves on to the account update. Any other code ends setup with an error
                // message that contains the numeric code.
                var code = ImapProvisioning.ResponseCodeHelper.FromJsonCode(response.ResultCode);
                if (code == ImapProvisioning.ResponseCode.Success)
                {
                    owner.SetState(new UpdateImapAccountState(response));
                    return;
                }
                owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                {
                    Message = string.Format(Resources.DrarinixResources.ProvErrorWithErrorCode, (int)code)
                }));
            }

        }
        private class UpdateImapAccountState : State
        {
            /// <summary>
            /// The parsed server response. It feeds the account update and supplies the mail
            /// address shown in the finish message.
            /// </summary>
            private SettingResponse _accountInfo;

            internal UpdateImapAccountState(SettingResponse accountInfo)
            {
                _accountInfo = accountInfo;
            }

            public override async Task Execute(DrarinixWebSettingPageModel owner)
            {
                // The primary account is updated from the server response. The returned account
                // goes into the finish info together with the changed address message.
                var updated = await owner.AccountMigration.UpdateImapAccountAsync(owner.Account, _accountInfo);
                owner.SetState(new FinishState(Result.Finished, new AccountSettingInfo
                {
                    Account = updated,
                    ShowMessage = true,
                    Message = string.Format(Resources.DrarinixResources.AddressChangedMessage, _accountInfo.MailAddr)
                }));
            }
        }

        private class MimapSettingState : State
        {
            /// <summary>
            /// Stored because the service callback has no owner parameter.
            /// </summary>
            private DrarinixWebSettingPageModel _owner;

            public override Task Execute(DrarinixWebSettingPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    _owner = owner;
                    _owner.IsLoading.Value = true;

                    // The subscription is added to Disposables, so it ends when this state is
                    // replaced and later events are no longer handled.
                    _owner.MimapSettingService.Subscribe(OnMimapSettingFinished)
                        .AddTo(Disposables);

                    // Setting starts only after the subscription exists, so an event raised by the
                    // start itself is still received.
                    _owner.MimapSettingService.StartOtherSetting();
                });
            }

            private void OnMimapSettingFinished(MimapSettingEventValues e)
            {
                // The spinner is hidden for every event type before the event is handled.
                _owner.IsLoading.Value = false;

                switch (e.Type)
                {
                    case MimapSettingEventType.Finished:
                        // The primary account is migrated using the account that the service
                        // returned.
                        TaskUtil.RunSync(async () =>
                        {
                            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(new AccountManager());
                            await new AccountMigration().CreateOrUpdateMimapAccountAsync(account, e.Account);
                        });

                        // The finish info carries the service's account, e.Account.
                        _owner.SetState(new FinishState(Result.Finished, new AccountSettingInfo
                        {
                            Account = e.Account
                        }));
                        break;
                    case MimapSettingEventType.NoUim:
                        _owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                        {
                            Message = Resources.DrarinixResources.ErrorNoUim
                        }));
                        break;
                    // Any event other than Finished or NoUim is reported as a cancellation.
                    default:
                        _owner.SetState(new FinishState(Result.Canceled));
                        break;
                }
            }
        }
        /// <summary>
        /// Final state. Its Execute invokes exactly one Callback method, chosen by the result.
        /// </summary>
        private class FinishState : State
        {
            private Result _result;
            private AccountSettingErrorInfo _errorInfo;
            private AccountSettingInfo _accountInfo;

            /// <summary>
            /// Account info defaults to null. Cancellation uses this constructor without it.
            /// </summary>
            internal FinishState(Result result, AccountSettingInfo accountInfo = default(AccountSettingInfo))
            {
                _result = result;
                _accountInfo = accountInfo;
            }

            /// <summary>
            /// Error results use this constructor. _accountInfo stays null.
            /// </summary>
            internal FinishState(Result result, AccountSettingErrorInfo errorInfo)
            {
                _result = result;
                _errorInfo = errorInfo;
            }

            public override Task Execute(DrarinixWebSettingPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    switch (_result)
                    {
                        case Result.Finished:
                            // Without a Callback, a state that finishes reports nothing.
                            owner.Callback?.OnFinished(_accountInfo);
                            break;
                        case Result.Canceled:
                            owner.Callback?.OnCanceled();
                            break;
                        case Result.Error:
                            owner.Callback?.OnError(_errorInfo);
                            break;
                    }
                });
            }
        }
        private enum Result
        {
            Finished,
            Canceled,
            Error
        }

        #endregion

        #endregion
        #region IDisposable Support

        /// <summary>
        /// Disposes the current state, which ends its subscriptions, and clears Callback, so a
        /// FinishState that runs later reports nowhere.
        /// </summary>
        public void Dispose()
        {
            _state?.Dispose();
            Callback = null;
        }

        #endregion
    }
}
