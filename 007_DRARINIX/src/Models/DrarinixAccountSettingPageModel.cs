/*
 * Drives account setup as a chain of private state objects that replace one another through
 * SetState. Initialize fills in any dependency still null, applies the server configuration, then
 * enters InitialState. InitialState checks the network and picks IMAP or MIMAP provisioning. Each
 * provisioning path moves to a done state that migrates the account, and then to FinishState,
 * which reports the result through Callback. ExecuteUrl feeds a web-auth result URL into whichever
 * state is current, and only ImapProvState acts on it. Any exception from a state other than
 * FinishState becomes an error FinishState with the offline message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;
using DRARINIX.Provisioning;
using DRARINIX.Settings;
using DRARINIX.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Essentials;
using MailSecondLetterResources = DRARINIX.Resources.DrarinixResources;

namespace DRARINIX.Models
{
    public class DrarinixAccountSettingPageModel : IDrarinixAccountSettingPageModel, IDisposable
    {
        private const string LogTag = nameof(DrarinixAccountSettingPageModel);

        /// <summary>
        /// Passed as the ignore list to DataDeletionTask in DeleteOldSimInfoAsync; ToList turns the
        /// read-only wrapper into a plain List, which the field exposes only as IReadOnlyList.
        /// </summary>
        private static readonly IReadOnlyList<string> IgnoreDeletionList =
            new ReadOnlyCollection<string>(new List<string>
            {
                "gaClientId",
                "Xamarin.Social.Accounts",
                "DefaultProfileIcon"
            }).ToList();

        /// <summary>
        /// The running state; it changes only through SetState, which disposes the previous one,
        /// and Dispose disposes whichever is current.
        /// </summary>
        private State _state;

        /// <summary>
        /// These dependencies are internal and settable; Initialize keeps any value already
        /// assigned and only fills the ones still null.
        /// </summary>
        internal IDeviceInformationUtil DeviceInformationUtil { get; set; }

        internal IMimapSettingService MimapSettingService { get; set; }

        internal IMessageUpdateService MessageUpdateService { get; set; }

        internal IProvisioningClient ImapProvisioningClient { get; set; }

        internal IAccountMigration AccountMigration { get; set; }

        internal CommonDataStore DataStore { get; set; }

        internal AccountManager AccountManager { get; set; }

        /// <summary>
        /// Only the one-argument constructor or a direct assignment sets this; Initialize leaves it
        /// untouched, and CloseAfterSetProvisioningResultIfNecessary dereferences it.
        /// </summary>
        internal IProvisioningFromExternalService ProvisioningFromExternalService { get; set; }
        
        /// <summary>
        /// Read by InitialState: Auto and ReProv lead to IMAP provisioning, any other value to
        /// MIMAP. ReProv also skips the old MIMAP account check after an IMAP success.
        /// </summary>
        public AccountSettingMode Mode { get; set; }

        /// <summary>
        /// Applied once in Initialize, and only for Production or Development; any other value
        /// leaves the global ServerConfiguration as it was.
        /// </summary>
        public ServerConfigurationType ServerConfigurationType { get; set; }

        /// <summary>
        /// True while a network or provisioning call is pending; states reset it before moving on,
        /// and RunStateAsync resets it on failure.
        /// </summary>
        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();
        
        /// <summary>
        /// Must be set before Initialize, because states call it for alerts, navigation and the
        /// final OnFinished, OnCanceled or OnError.
        /// </summary>
        public virtual IAccountSettingModelCallback Callback { get; set; }

        public DrarinixAccountSettingPageModel(IProvisioningFromExternalService provisioningFromExternalService)
        {
            this.ProvisioningFromExternalService = provisioningFromExternalService;
        }
        public DrarinixAccountSettingPageModel()
        {

        }

        /// <summary>
        /// Mode, ServerConfigurationType and Callback have to be assigned before this call, since
        /// the configuration switch and the first state both read them straight away.
        /// </summary>
        public void Initialize()
        {
            DeviceInformationUtil = DeviceInformationUtil ?? DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            switch (ServerConfigurationType) {
            case ServerConfigurationType.Production:
            case ServerConfigurationType.Development:
                ServerConfiguration.SetServerConfigurationType(ServerConfigurationType);
                break;            
            }

            MimapSettingService = MimapSettingService ?? DependencyManager.Instance.Container.Resolve<IMimapSettingService>();
            MessageUpdateService = MessageUpdateService ?? DependencyManager.Instance.Container.Resolve<IMessageUpdateService>();
            ImapProvisioningClient = ImapProvisioningClient ?? new ProvisioningClient(null);
            AccountMigration = AccountMigration ?? new AccountMigration();
            DataStore = DataStore ?? new CommonDataStore();
            AccountManager = AccountManager ?? new AccountManager();
            // Returns as soon as InitialState reaches its first await; the rest of the chain runs
            // on without the caller.
            this.SetState(new InitialState());
        }

        private void SetState(State state)
        {
            // Reinstalling the current instance would dispose it and then run it again, so each
            // transition must pass a new state object.
            if (_state == state)
            {
                throw new ArgumentException();
            }

            // The old state is usually the caller, still inside its own Execute or handler.
            // Disposing it here ends its subscriptions, such as MimapProvState's, before the new
            // state starts, although code after the SetState call still runs.
            _state?.Dispose();
            _state = state;
            // The returned task is not awaited. Each state's Execute runs until its first await,
            // and the rest continues without the caller waiting on it. RunStateAsync observes the
            // task and ends setup with an error when the state fails.
            _ = RunStateAsync(_state);
        }

        private async Task RunStateAsync(State state)
        {
            try
            {
                await state.Execute(this);
            }
            catch (Exception) when (!(state is FinishState))
            {
                IsLoading.Value = false;
                SetState(new FinishState(Result.Error, new AccountSettingErrorInfo { Message = MailSecondLetterResources.ProvErrorOffline }));
            }
        }

        /// <summary>
        /// Only ImapProvState acts on the URL; other states complete at once. Before Initialize
        /// there is no state, and an already completed task is returned.
        /// </summary>
        public Task ExecuteUrl(string url)
        {
            return _state?.ExecuteUrl(this, url) ?? Task.FromResult(0);
        }

        /// <summary>
        /// Runs on the thread pool. It takes the primary account, removes its folder notification
        /// group, then runs DataDeletionTask. Both provisioning paths call it when the user agrees
        /// to delete the old data, just before a reboot.
        /// </summary>
        public virtual async Task DeleteOldSimInfoAsync()
        {
            await Task.Run(async () =>
            {
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(this.AccountManager);
                await DeleteFolderNotificationChannelsAsync(account);

                var deleteModel = new DataDeletionTask(IgnoreDeletionList);
                await deleteModel.Execute();
            });
        }
        
        internal async Task DeleteFolderNotificationChannelsAsync(IAccount account)
        {
            var folderNotificationService = DependencyManager.Instance.Container.Resolve<IFolderNotificationService>();
            // When the service is unavailable there is nothing to delete, and the step is skipped
            // without error.
            if (!folderNotificationService.IsAvailable)
            {
                return;
            }

            await folderNotificationService.DeleteGroupAsync(account);
        }

        public bool CloseAfterSetProvisioningResultIfNecessary(ProvisioningConstants.Result provisioningResult)
        {
            return this.ProvisioningFromExternalService.CloseAfterSetProvisioningResultIfNecessary(provisioningResult);
        }

        /// <summary>
        /// Unknown among the profiles, or mobile data switched off, leads to the offline alert and
        /// closing the app. With mobile data on, WiFi plus Cellular asks for confirmation; Cellular
        /// within range continues silently; anything else is offline. For example, profiles {WiFi}
        /// with mobile data on match neither check, so the app closes.
        /// </summary>
        public virtual async Task CheckNetworkStateInternalAsync(IEnumerable<ConnectionProfile> profiles)
        {
            var networkInfo = DependencyManager.Instance.Container.Resolve<INetworkInfo>();
            if (profiles.Contains(ConnectionProfile.Unknown))
            {
                await this.Callback.DisplayAlertAsync("", MailSecondLetterResources.ProvErrorOffline, AppResources.OK);
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
            }
            else if (DependencyManager.Instance.Container.Resolve<IMobileDataSetting>().IsEnabled())
            {
                if (profiles.Contains(ConnectionProfile.WiFi) && profiles.Contains(ConnectionProfile.Cellular))
                {
                    if (await this.Callback.DisplayAlertAsync("", MailSecondLetterResources.ProvConfirmUseMobileNetwork, AppResources.OK, AppResources.Cancel))
                    {
                        // OK starts preparing the mobile network. The wait that follows ends at
                        // whichever comes first, network ready or 10,000 ms, and neither outcome
                        // is checked, so setup goes on after ten seconds even if the network is
                        // not ready.
                        var networkTask = networkInfo.PrepareMobileNetworkTask();
                        
                        this.IsLoading.Value = true;
                        await Task.WhenAny(networkTask, Task.Delay(10 * 1000));
                    }
                    else
                    {
                        DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                    }
                }
                else if (profiles.Contains(ConnectionProfile.Cellular) && !networkInfo.IsOutOfRange(NetworkType.Mobile))
                {
                    // do nothing
                }
                else
                {
                    await this.Callback.DisplayAlertAsync("", MailSecondLetterResources.ProvErrorOffline, AppResources.OK);
                    DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                }
            }
            else
            {
                await this.Callback.DisplayAlertAsync("", MailSecondLetterResources.ProvErrorOffline, AppResources.OK);
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
            }
        }

        /// <summary>
        /// Reads the current connection profiles from Xamarin.Essentials and hands them to the
        /// overload that holds all the decisions.
        /// </summary>
        public virtual async Task CheckNetworkStateAsync()
        {
           var  profiles = Connectivity.ConnectionProfiles;
           await this.CheckNetworkStateInternalAsync(profiles);
        }

        /// <summary>
        /// Disposes only the current state's subscriptions; an Execute already running is not
        /// stopped.
        /// </summary>
        public void Dispose()
        {
            _state?.Dispose();
        }

        /// <summary>
        /// Chooses which Callback method FinishState calls: OnFinished, OnCanceled or OnError.
        /// </summary>
        public enum Result
        {
            Finished,
            Canceled,
            Error
        }

        private abstract class State : IDisposable
        {
            /// <summary>
            /// Collects subscriptions that must end when the state is replaced; SetState and the
            /// owner's Dispose both trigger this.
            /// </summary>
            protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

            /// <summary>
            /// Runs once, when SetState installs the state; a state moves on by calling
            /// owner.SetState with a new state.
            /// </summary>
            public abstract Task Execute(DrarinixAccountSettingPageModel owner);

            public virtual Task ExecuteUrl(DrarinixAccountSettingPageModel owner, string url)
            {
                return Task.CompletedTask;
            }

            public virtual void Dispose()
            {
                this.Disposables.Dispose();
            }
        }

        private class InitialState : State
        {
            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                // Runs first, so a declined or failed network check closes the app before any
                // provisioning is attempted.
                await owner.CheckNetworkStateAsync();
                switch (owner.Mode)
                {
                    case AccountSettingMode.Auto:
                       owner.SetState(new ImapProvState());
                        break;
                    case AccountSettingMode.ReProv:
                        owner.SetState(new ImapProvState());
                        break;
                    default:
                        owner.SetState(new MimapProvState());
                        break;
                }
            }
        }

        private class ImapProvState : State
        {
            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                owner.IsLoading.Value = true;
                // If the SIM is not ready within ten seconds no number is read, and setup ends
                // with the no-UIM error below.
                var line1Number = await owner.DeviceInformationUtil.AwaitSimStateReady(TimeSpan.FromSeconds(10)) ? owner.DeviceInformationUtil.GetLine1Number() : null;
                if (string.IsNullOrEmpty(line1Number))
                {
                    owner.IsLoading.Value = false;
                    owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo {Message = MailSecondLetterResources.ErrorNoUim}));
                    return;
                }
                
                var response = await owner.ImapProvisioningClient.ExecutePostMailUseSettingAsync(line1Number);
                owner.IsLoading.Value = false;
                await HandleResponseAsync(response, owner);
            }

            /// <summary>
            /// Called after the web auth started by a ResponseCode.Ok reply. A null URL means
            /// cancellation; otherwise the settings are fetched from that URL and handled exactly
            /// like the first response.
            /// </summary>
            public override async Task ExecuteUrl(DrarinixAccountSettingPageModel owner, string url)
            {
                if (url == null)
                {
                    owner.SetState(new FinishState(Result.Canceled));
                    return;
                }
                owner.IsLoading.Value = true;
                var response = await owner.ImapProvisioningClient.ExecuteGetMailUseSettingAsync(url);
                owner.IsLoading.Value = false;
                await HandleResponseAsync(response, owner);
            }

            /// <summary>
            /// Maps the server reply to the next step. Some codes move to another state, others
            /// navigate or ask for web auth and keep this state current.
            /// </summary>
            private async Task HandleResponseAsync(ProvisioningResponse<SettingResponse> response, DrarinixAccountSettingPageModel owner)
            {
                switch (response.ResponseCode)
                {
                    case ResponseCode.Success:
                        // Before migrating, a primary account that is still MIMAP needs a
                        // decision: Yes deletes its old data and reboots, No closes the app.
                        // Either way, control falls through to ImapProvDoneState once those calls
                        // return.
                        if (owner.Mode != AccountSettingMode.ReProv)
                        {
                            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(owner.AccountManager);
                            if (account?.ProtocolType == ProtocolType.Mimap)
                            {
                                var deleteConfirmed = await owner.Callback.DisplayAlertAsync("", MailSecondLetterResources.ConfirmDeleteOldSimInfoDialogMessage, AppResources.Yes, AppResources.No);
                                if (deleteConfirmed)
                                {
                                    await owner.DeleteOldSimInfoAsync();
                                    DependencyManager.Instance.Container.Resolve<IApplicationStarter>().RebootApplication();
                                }
                                else
                                {
                                    DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                                }
                            }
                        }

                        owner.SetState(new ImapProvDoneState(response.Response));
                        break;
                    case ResponseCode.Ok:
                        // No state change here; the flow resumes when the page passes the auth
                        // result URL to ExecuteUrl.
                        owner.Callback.OnWebAuthRequested(response.AuthBaseUrl, response.RawContent);
                        break;
                    // In a development configuration a missing phone number falls back to MIMAP
                    // provisioning; in production it gets the default handling.
                    case ResponseCode.NotHasTelNumber:
                        if (ServerConfiguration.Current.IsDevelopment)
                        {
                            goto case ResponseCode.CannotUseImap;
                        }

                        goto default;
                    case ResponseCode.CannotSetCombiSetting:
                        await owner.Callback.NavigateAsync("/NavigationPage/ConfirmDrarinixAddressPortabilityPage");
                        break;
                    case ResponseCode.CannotUseImap:
                        owner.SetState(new MimapProvState());
                        break;
                    case ResponseCode.Forbidden:
                        await owner.Callback.NavigateAsync("/NavigationPage/ConfirmDrarinixAddressPortabilityPage");
                        break;
                    // A reply without a body leads to the confirmation page after a 50 ms pause. A
                    // reply with a body ends in an error whose message carries the response code's
                    // integer value.
                    default:
                        if(response.Response == null) {
                            await Task.Delay(50);
                            await owner.Callback.NavigateAsync("/NavigationPage/ConfirmDrarinixAddressPortabilityPage");
                            break;
                        } else {
                            owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo { Message = string.Format(MailSecondLetterResources.ProvErrorWithErrorCode, (int)response.ResponseCode) }));
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Migrates the primary account to IMAP with the settings from the server reply, starts the
        /// first sync, and finishes with a message showing the new address. result.NewAccount must
        /// not be null, since both steps dereference it.
        /// </summary>
        private class ImapProvDoneState : State
        {
            private readonly SettingResponse _accountInfo;
            internal ImapProvDoneState(SettingResponse accountInfo)
            {
                _accountInfo = accountInfo;
            }

            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(owner.AccountManager);
                var result = await owner.AccountMigration.MigrateToImapAccountAsync(account, _accountInfo);

                DependencyManager.Instance.Container.Resolve<ISyncBehavior>().DoInitialSync(result.NewAccount);
                owner.SetState(new FinishState(Result.Finished, new AccountSettingInfo{ Account = result.NewAccount, ShowMessage = true, Message = string.Format(MailSecondLetterResources.ProvDoneMessage, result.NewAccount.MailAddress)}));
            }
        }

        /// <summary>
        /// Execute only subscribes and starts provisioning. Progress then arrives through
        /// OnMimapSettingFinished, so this state stays current until an event moves it on.
        /// </summary>
        private class MimapProvState : State
        {
            private readonly IPermissionChecker _permissionChecker = new PermissionChecker();
            /// <summary>
            /// Kept so the event handler, which has no owner parameter, can reach the page model.
            /// </summary>
            private DrarinixAccountSettingPageModel _owner;

            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                await TaskUtil.RunSync(() =>
                {
                    this._owner = owner;
                    this._owner.IsLoading.Value = true;
                    // The subscription is made before StartProvSetting so that an event raised
                    // during start still reaches the handler. It sits in Disposables, so the next
                    // SetState ends it.
                    this._owner.MimapSettingService.Subscribe(OnMimapSettingFinished).AddTo(this.Disposables);
                    this._owner.MimapSettingService.StartProvSetting();

                    return;
                });
            }

            /// <summary>
            /// Being async void, its exceptions do not reach RunStateAsync. Finished, Canceled and
            /// NoUim replace the state. PermissionDenial changes state only when the phone
            /// permission is refused; if it is granted the state stays and loading is simply off.
            /// Any other event type only resets IsLoading.
            /// </summary>
            private async void OnMimapSettingFinished(MimapSettingEventValues e)
            {
                this._owner.IsLoading.Value = false;
                switch (e.Type)
                {
                    case MimapSettingEventType.Finished:
                        var account = await DrarinixAccountManager.GetPrimaryAccountAsync(this._owner.AccountManager);
                        // Same rule as the IMAP path: an existing MIMAP primary account leads to
                        // either deleting its data and rebooting or closing the app, before
                        // MimapProvDoneState is entered.
                        if (account?.ProtocolType == ProtocolType.Mimap)
                        {
                            var deleteConfirmed = await this._owner.Callback.DisplayAlertAsync("", MailSecondLetterResources.ConfirmDeleteOldSimInfoDialogMessage, AppResources.Yes, AppResources.No);
                            if (deleteConfirmed)
                            {
                                await this._owner.DeleteOldSimInfoAsync();
                                DependencyManager.Instance.Container.Resolve<IApplicationStarter>().RebootApplication();
                            }
                            else
                            {
                                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                            }
                        }
                        this._owner.SetState(new MimapProvDoneState(e.Account));
                        break;
                    case MimapSettingEventType.Canceled:
                        this._owner.SetState(new FinishState(Result.Canceled));
                        break;
                    case MimapSettingEventType.NoUim:
                        this._owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo { Message = MailSecondLetterResources.ErrorNoUim }));
                        break;
                    case MimapSettingEventType.PermissionDenial:
                        var isGranted = await this._permissionChecker.RequestPermissionAsync(Plugin.Permissions.Abstractions.Permission.Phone);
                        if (!isGranted)
                        {
                            this._owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo { Message = AppResources.PermissionDeniedForPhone }));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Creates or updates the MIMAP account from the primary account and the account carried by
        /// the event, starts its first sync, then finishes without a message.
        /// </summary>
        private class MimapProvDoneState : State
        {
            private readonly IAccount _account;
            internal MimapProvDoneState(IAccount account)
            {
                _account = account;
            }

            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                var mainAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(owner.AccountManager);
                var result = await owner.AccountMigration.CreateOrUpdateMimapAccountAsync(mainAccount, _account);

                DependencyManager.Instance.Container.Resolve<ISyncBehavior>().DoInitialSync(result.NewAccount);
                owner.SetState(new FinishState(Result.Finished, new AccountSettingInfo { Account = result.NewAccount }));
            }
        }

        private class FinishState : State
        {
            private readonly Result _result;
            private readonly AccountSettingErrorInfo _errorInfo;
            private readonly AccountSettingInfo _accountInfo;

            /// <summary>
            /// Used for Canceled and Error; errorInfo stays null when omitted, for example
            /// FinishState(Result.Canceled).
            /// </summary>
            internal FinishState(Result result, AccountSettingErrorInfo errorInfo = default(AccountSettingErrorInfo))
            {
                _result = result;
                _errorInfo = errorInfo;
            }

            /// <summary>
            /// Used for Finished; Execute dereferences _accountInfo in that case, so Finished must
            /// come through this constructor.
            /// </summary>
            internal FinishState(Result result, AccountSettingInfo accountInfo)
            {
                _result = result;
                _accountInfo = accountInfo;
            }

            /// <summary>
            /// Releases the network first, then reports the result. On Finished, OnFinished is
            /// called before the device details are stored; daily message updates and inbox
            /// receiving start only when an account was created.
            /// </summary>
            public override async Task Execute(DrarinixAccountSettingPageModel owner)
            {
                DependencyManager.Instance.Container.Resolve<INetworkInfo>().ReleaseNetwork();
                switch (_result)
                {
                    case Result.Finished:
                        owner.Callback.OnFinished(_accountInfo);
                        await UpdateDeviceInformation(owner.DeviceInformationUtil, owner.DataStore);

                        if (_accountInfo.Account != null)
                        {
                            await owner.MessageUpdateService.ScheduleDailyUpdateMessage();
                            StartReceiveMessage();
                        }
                        break;
                    case Result.Canceled:
                        owner.Callback.OnCanceled();
                        break;
                    case Result.Error:
                        owner.Callback.OnError(_errorInfo);
                        break;
                }
            }

            /// <summary>
            /// Runs on the thread pool without being awaited, with its own CommonDataStore. It
            /// looks for a folder named exactly INBOX and does nothing if there is none.
            /// </summary>
            internal void StartReceiveMessage()
            {
                Task.Run(async () =>
                {
                    var dataStore = new CommonDataStore();
                    var folder = (await dataStore.GetFolderListAsync(_accountInfo.Account)).FirstOrDefault(f => f.FolderName == "INBOX");
                    if (folder != null)
                    {
                        ProtocolTaskManager.ReceiveNewMessage(_accountInfo.Account, new[] { folder }, null, TriggerType.Initialize);
                    }
                });
            }

            /// <summary>
            /// Stores the current line number and subscriber id as device information, then clears
            /// the recovered flag.
            /// </summary>
            internal async Task UpdateDeviceInformation(IDeviceInformationUtil deviceInformationUtil, CommonDataStore dataStore)
            {
                var line1Number = deviceInformationUtil.GetLine1Number();
                var subscriberId = deviceInformationUtil.GetSubscriberId();
                var container = new DeviceInformationContainerBuilder()
                    .Line1Number(line1Number)
                    .SubscriberId(subscriberId)
                    .Build();
                await dataStore.UpdateDeviceInformationAsync(container);

                BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IAccountRecoverer>().SetIsRecovered(false);
            }
        }
    }
}
