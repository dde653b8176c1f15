/*
 * Runs a page flow that sends the device's line number to an auth page, asks the server for a
 * combined setting for two numbers, then migrates the primary account to IMAP and creates a
 * sub-account. The flow is a chain of private State objects, and each state runs Execute once when
 * it is entered. After that, each state reacts to the web-view events and user actions that the
 * model's public methods forward to it. Initialize fills in missing dependencies and enters
 * InitialState. From then on, SetState disposes the old state, installs the next one and runs it,
 * and ObserveExecute turns a failure of the current state into an error finish. States reach the
 * view only through the ReactiveProperty members and reach the caller only through Callback, which
 * FinishState invokes once with the outcome.
 */
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using DRARINIX.CustomViews;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;
using DRARINIX.Resources;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace DRARINIX.Models
{
    /// <summary>
    /// 沪ｺ繧堤キｨ髮・・邨ｱ蜷郁ｨｭ螳・判髱｢Model
    /// </summary>
    public class DrarinixCreateAccountPageModel : IDrarinixCreateAccountPageModel
    {
        /// <summary>
        /// Model縺ｮ迥ｶ諷・
        /// </summary>
        private State _state;

        /// <summary>
        /// Dispose貂医∩縺九←縺・°
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// 繝讀懈渊逕ｨ繧ｯ繝ｩ繧ｹ
        /// </summary>
        internal IDeviceInformationUtil DeviceInfo { get; set; }
        /// <summary>
        /// These members have internal setters, so values can be assigned before Initialize.
        /// Initialize keeps any value already set and only resolves or creates the ones still null.
        /// </summary>
        internal AccountManager AccountManager { get; set; }
        internal IAccountMigration AccountMigration { get; set; }
        internal IProvisioningClient ProvisioningClient { get; set; }

        /// <summary>
        /// 騾壻ｿ｡逕ｨ髮ｻ隧ｱ逡ｪ蜿ｷ
        /// </summary>
        private IAccount PrimaryAccount { get; set; }

        /// <summary>
        /// ResultData 縺ｮ謌ｻ縺怜・蜻ｼ縺ｳ蜃ｺ縺怜・
        /// </summary>
        public IAccountSettingModelCallback Callback { get; set; }

        /// <summary>
        /// Must complete before the forwarding methods do anything, because _state stays null until
        /// InitialState is installed at the end.
        /// </summary>
        public async Task Initialize()
        {
            // 笆 DI隗｣豎ｺ蜿ｯ閭ｽ縺ｪ縺九ｉ隱ｭ縺ｿ霎ｼ縺ｿ
            DeviceInfo = DeviceInfo ?? DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();

            AccountManager = AccountManager ?? new AccountManager();
            AccountMigration = AccountMigration ?? new AccountMigration();
            ProvisioningClient = ProvisioningClient ?? new ProvisioningClient(null);

            // The primary account is read once here. AccountCreationState reads it again through
            // AccountManager when it migrates.
            PrimaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);

            SetState(new InitialState());
        }

        /// <summary>
        /// With no state yet, these forwards do nothing. Each state overrides only the hooks it
        /// needs, and the base State ignores the rest.
        /// </summary>
        public void OnLoadStarted() => _state?.OnLoadStarted(this);
        public void OnLoadFinished(string content) => _state?.OnLoadFinished(this, content);

        /// <summary>
        /// Returns a completed task instead of null when no state exists, so callers can always
        /// await the result.
        /// </summary>
        public Task ExecuteUrl(string url) => _state?.ExecuteUrl(this, url) ?? Task.FromResult(0);
        public void ExecuteSelectableAction(CombinedSettingAction action) => _state?.ExecuteSelectableAction(this, action);

        /// <summary>
        /// Answers a web-view HTTP auth challenge with the first configured credentials whose Host
        /// equals the challenged host.
        /// </summary>
        public void HandleHttpAuth(IHttpAuthHandler handler)
        {
            var httpAuthInfo = ServerConfiguration.Current
                .HttpAuthInfos
                .FirstOrDefault(info => info.Host.Equals(handler.Host));

            // If no entry matches, Proceed is not called, and the handler is left as it was.
            if (httpAuthInfo != null)
            {
                handler.Proceed(httpAuthInfo.UserName, httpAuthInfo.Password);
            }
        }

        /// <summary>
        /// Decides whether a link leaves the web view by checking the URI's scheme against the
        /// configured external-app schemes.
        /// </summary>
        public bool ShouldOpenExternalApp(Uri url)
        {
            // Uri.Scheme is returned in lower case, so a check such as "Mailto" and "mailto"
            // compares as the same scheme.
            string scheme = url.Scheme;

            return ServerConfiguration.ExternalAppSchemes.Contains(scheme);
        }

        /// <summary>
        /// Every transition goes through here. The old state is disposed first, so its
        /// subscriptions stop before the new state starts.
        /// </summary>
        private void SetState(State state)
        {
            // Passing the instance that is already current is rejected. All callers in the flow
            // pass a newly constructed state.
            if (_state == state)
            {
                throw new ArgumentException();
            }

            _state?.Dispose();
            _state = state;

            // Execute starts immediately, so states that call SetState from inside Execute nest
            // transitions. For example, InitialState hands over to AuIdAuthState while its own
            // task is still completing.
            ObserveExecute(state, _state.Execute(this));
        }

        /// <summary>
        /// Ends the flow with an error when a state's Execute fails while it is still current.
        /// </summary>
        private async void ObserveExecute(State state, Task task)
        {
            try
            {
                await task;
            }
            catch (Exception)
            {
                // A failure is ignored if it comes from a FinishState, which avoids an error loop.
                // It is also ignored if the failing state has already been replaced, so a late
                // failure cannot end a flow that has moved on.
                if (state is FinishState || _state != state)
                {
                    return;
                }

                // The loading flag is cleared first, because the failing state may have set it and
                // never reset it.
                IsLoading.Value = false;
                SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                {
                    Message = DrarinixResources.ProvErrorOffline
                }));
            }
        }
        #region IDisposable Support

        // 繝､繧ｿ縺・畑
        ~DrarinixCreateAccountPageModel()
        {
            // On finalization only the _disposed flag is set. Managed members are left to their
            // own finalization.
            Dispose(false);
        }

        /// <summary>
        /// Safe to call more than once: the _disposed check makes later calls return immediately.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // 縺薙ｌ縺悟ｭ伜惠縺吶ｋ縺ｨ _finalizer縺ｯ隧穂ｾ｡・・ｽﾎ懶ｽｼ・抵ｽ｢迢懶ｽｬ蟯ｩﾂｰ蟯ｺﾂｩ邵ｺ蜷ｶ・√・ｽ・ｩ闕ｵ譎擾ｽｼ蟲ｨ魔蟯ｼ・丞━譴梧ｱ・・
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before cleanup, so a re-entrant Dispose during cleanup returns
            // early.
            _disposed = true;

            // 竍・ms.Dispose()縺ｪ縺ｩ縺ｮ謇句虚縺ｮdispose蜃ｦ逅・ｒ霑ｽ蜉
            if (disposing)
            {
                // Dropping Callback means a FinishState that runs after disposal reports to no
                // one.
                Callback = null;
                _diposable.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Base for every step of the flow. Execute is the only required member, and the event
        /// hooks default to doing nothing.
        /// </summary>
        private abstract class State : IDisposable
        {
            public abstract Task Execute(DrarinixCreateAccountPageModel owner);

            public virtual Task ExecuteUrl(DrarinixCreateAccountPageModel owner, string url) => Task.FromResult(0);
            public virtual void ExecuteSelectableAction(DrarinixCreateAccountPageModel owner, CombinedSettingAction action) { }
            public virtual void OnLoadStarted(DrarinixCreateAccountPageModel owner) { }
            public virtual void OnLoadFinished(DrarinixCreateAccountPageModel owner, string content) { }

            /// <summary>
            /// Each state owns a CompositeDisposable, which SetState releases through Dispose when
            /// the state is replaced.
            /// </summary>
            public virtual void Dispose() => Disposables.Dispose();

            protected CompositeDisposable Disposables { get; } = new CompositeDisposable();
        }

        /// <summary>
        /// First step: waits for the SIM before any network page is shown.
        /// </summary>
        private class InitialState : State
        {
            public override async Task Execute(DrarinixCreateAccountPageModel owner)
            {
                owner.IsLoading.Value = true;

                // Waits up to 10 seconds for the SIM to be ready. The loading flag stays true for
                // the whole wait.
                bool isSimStateReady = await owner.DeviceInfo.AwaitSimStateReady(TimeSpan.FromSeconds(10));

                owner.IsLoading.Value = false;

                // Without a ready SIM, the flow ends with the ErrorNoUim message and never reaches
                // the auth page.
                if (!isSimStateReady)
                {
                    owner.SetState(new FinishState(Result.Error, new AccountSettingErrorInfo
                    {
                        Message = DrarinixResources.ErrorNoUim
                    }));
                    return;
                }

                // IMAP讀懈渊繧・・蜷郁ｪ崎ｨｼ實溯｡檎判髱｢縺ｸ
                owner.SetState(new AuIdAuthState());
            }
        }

        /// <summary>
        /// Posts the line number to the auth page, then waits for a page whose content parses as an
        /// auth result.
        /// </summary>
        private class AuIdAuthState : State
        {
            public override Task Execute(DrarinixCreateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    // The device's line number is sent as TelNo in a JSON body built from
                    // RequestBase.
                    string telNumber = owner.DeviceInfo.GetLine1Number();

                    string postData = JsonConvertHelper.Serialize(new RequestBase() { TelNo = telNumber });

                    ServerConfiguration serverConfiguration = ServerConfiguration.Current;

                    // UserAgent is assigned before WebSource, so a view that starts loading when
                    // the source changes already has the agent.
                    owner.UserAgent.Value = serverConfiguration.UserAgent;
                    owner.WebSource.Value = new PostWebViewSource()
                    {
                        Url = serverConfiguration.AuIdAuthUri,
                        PostData = postData
                    };
                });
            }

            /// <summary>
            /// Every page load in this state shows the loading indicator. OnLoadFinished clears it
            /// only for pages that carry no result.
            /// </summary>
            public override void OnLoadStarted(DrarinixCreateAccountPageModel owner)
            {
                owner.IsLoading.Value = true;
            }

            public override void OnLoadFinished(DrarinixCreateAccountPageModel owner, string content)
            {
                var authResponse = WebResponseParser.Parse<AuIdAuthResponse>(content);

                // A page with no parsable result, or with no ResultCode, is an ordinary step of
                // the auth pages. The state stays put, and the user keeps interacting with the
                // page.
                if (authResponse?.ResultCode == null)
                {
                    // cosmo page ready to load.
                    owner.IsLoading.Value = false;
                    return;
                }

                // The result is handled before the view is blanked. The next states here do not
                // set WebSource, so the blank page stays until the flow ends.
                HandleResponse(owner, authResponse);

                // NOTE: CPを読み込み中に結果獲得してしまうと、付近のEntryを誤検出して別のページがロードされてしまう。
                // 結果を獲得したらCPを読み込み中の状態にして入力を止める
                owner.WebSource.Value = new UrlWebViewSource { Url = "about:blank" };
            }

            /// <summary>
            /// Chooses the next step from the result code and from whether the returned TelNo
            /// equals the device's line number.
            /// </summary>
            private void HandleResponse(DrarinixCreateAccountPageModel owner, AuIdAuthResponse response)
            {
                var responseCode = ResponseCodeHelper.FromJsonCode(response.ResultCode);

                if (responseCode == ResponseCode.Success)
                {
                    // string.Equals also counts two null numbers as equal, which leads to
                    // AuIdAuthErrorState rather than the address confirmation.
                    if (string.Equals(owner.DeviceInfo.GetLine1Number(), response.TelNo))
                    {
                        // au ID邨翫・繝ｭ繧ｰ繧､繝ｳ繝ｭ繧ｰ逕ｻ髱｢縺ｸ
                        owner.SetState(new AuIdAuthErrorState(response.MailAddr));
                        return;
                    }
                    else
                    {
                        // 謗･邯夊ｪ咲｢ｺ隱咲判髱｢縺ｸ
                        owner.SetState(new AddressConfirmState(response));
                        return;
                    }
                }

                // Any code other than Success ends the flow. The numeric value of the code is
                // inserted into the ProvErrorWithErrorCode text.
                var errorInfo = new AccountSettingErrorInfo
                {
                    Message = string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)responseCode)
                };

                owner.SetState(new FinishState(Result.Error, errorInfo));
            }
        }

        /// <summary>
        /// Shows the returned mail address for confirmation and waits for the user's choice through
        /// ExecuteSelectableAction.
        /// </summary>
        private class AddressConfirmState : State
        {
            private AuIdAuthResponse _authResponse;

            internal AddressConfirmState(AuIdAuthResponse response)
            {
                _authResponse = response;
            }

            public override Task Execute(DrarinixCreateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    owner.CombiMailAddress.Value = _authResponse.MailAddr;
                    owner.IsAddressConfirmationVisible.Value = true;
                });
            }

            /// <summary>
            /// The dialog is hidden for every action. An action not listed in the switch, such as
            /// Cancel or None, therefore leaves the flow in this state with no dialog showing.
            /// </summary>
            public override void ExecuteSelectableAction(DrarinixCreateAccountPageModel owner, CombinedSettingAction action)
            {
                owner.IsAddressConfirmationVisible.Value = false;

                switch (action)
                {
                    case CombinedSettingAction.NotYourMail:
                        // 蜑ｯ邵ｺ・ｶ邵ｺ・ｧ邵ｺ蜷ｶ・玖惆讀懈渊邵ｺ・ｮ陞滂ｽ｡隹ｺ・ｻ邵ｺ・ｨ邵ｺ譛ｱ・ｿ筑抵ｽｧ邵ｺ・ｫ騾・・・ｿ・｡
                        string lineNumber = owner.DeviceInfo.GetLine1Number();
                        // Pairs the device's current line number with the TelNo from the auth
                        // result for the combined-setting request.
                        owner.SetState(new CombinedSettingState(lineNumber, _authResponse.TelNo));
                        break;
                    // Both re-authentication choices go through AuIdReAuthState, which picks its
                    // page from the action.
                    case CombinedSettingAction.LoginWithOtherId:
                    case CombinedSettingAction.SwitchLine:
                        owner.SetState(new AuIdReAuthState(action));
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the combined-setting request for the two numbers. This is the only state that
        /// overrides ExecuteUrl, so the result of a web auth handed to the caller returns here.
        /// </summary>
        private class CombinedSettingState : State
        {
            private string _telNumber;
            private string _combiTelNumber;

            internal CombinedSettingState(string telNumber, string combiTelNumber)
            {
                _telNumber = telNumber;
                _combiTelNumber = combiTelNumber;
            }

            /// <summary>
            /// The first request is a POST with both numbers. Later attempts arrive through
            /// ExecuteUrl as a GET on a URL supplied by the caller.
            /// </summary>
            public override async Task Execute(DrarinixCreateAccountPageModel owner)
            {
                owner.IsLoading.Value = true;

                var response = await owner.ProvisioningClient.ExecutePostCombiSetAsync(_telNumber, _combiTelNumber);

                owner.IsLoading.Value = false;

                HandleResponse(owner, response);
            }

            public override async Task ExecuteUrl(DrarinixCreateAccountPageModel owner, string url)
            {
                // A null URL is read as the caller abandoning the web auth, and the flow finishes
                // as Canceled.
                if (url == null)
                {
                    owner.SetState(new FinishState(Result.Canceled));
                    return;
                }

                owner.IsLoading.Value = true;

                var response = await owner.ProvisioningClient.ExecuteGetCombiSetAsync(url);

                owner.IsLoading.Value = false;

                HandleResponse(owner, response);
            }

            /// <summary>
            /// Both request paths end here, so the POST and the follow-up GET share the same
            /// outcome rules.
            /// </summary>
            private void HandleResponse(
                DrarinixCreateAccountPageModel owner,
                ProvisioningResponse<CombiSetResponse> response)
            {
                switch (response.ResponseCode)
                {
                    case ResponseCode.Success:
                        // 蜷郁ｨｭ螳壼ｮ御ｺ・
                        // 迴ｾ蝨ｨ縺ｮ譌｢蟄倡捩讀懈渊繧｢繧ｫ繧ｦ繝ｳ繝医ｒ邨ｱ蜷亥庄閭ｽ蠖｢蠑上↓邨ｱ蜷医・薙・
                        owner.SetState(new AccountCreationState(response.Response));
                        break;

                    // Ok does not change state. The caller is asked to run a web auth with the
                    // base URL and the raw content, and its answer comes back through ExecuteUrl
                    // into this same state.
                    case ResponseCode.Ok:
                        owner.Callback?.OnWebAuthRequested(response.AuthBaseUrl, response.RawContent);
                        break;

                    default:
                        // A missing response body is reported with the offline message. Otherwise
                        // the numeric response code is inserted into the error-code message.
                        string message = response.Response == null
                            ? DrarinixResources.ProvErrorOffline
                            : string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)response.ResponseCode);

                        var errorInfo = new AccountSettingErrorInfo
                        {
                            Message = message
                        };

                        owner.SetState(new FinishState(Result.Error, errorInfo));
                        break;
                }

            }
        }

        /// <summary>
        /// Final work step: converts the existing account and adds a new one, using the settings
        /// from the combined-setting response.
        /// </summary>
        private class AccountCreationState : State
        {
            private CombiSetResponse _combiSetResponse;

            internal AccountCreationState(CombiSetResponse response)
            {
                _combiSetResponse = response;
            }

            /// <summary>
            /// An exception anywhere in these awaits is caught by ObserveExecute and ends the flow
            /// with the offline error message.
            /// </summary>
            public override async Task Execute(DrarinixCreateAccountPageModel owner)
            {
                // Migration must finish first: its result supplies NewAccount, and that account is
                // synced together with the sub-account.
                var primaty = await DrarinixAccountManager.GetPrimaryAccountAsync(owner.AccountManager);
                var result = await owner.AccountMigration.MigrateToImapAccountAsync(primaty, _combiSetResponse);

                var account = await owner.AccountMigration.CreateSubAccountAsync(_combiSetResponse);

                // The sync behaviour is resolved from the container each time this state runs. The
                // initial sync is started for the migrated account and for the new sub-account.
                var syncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();

                syncBehavior.DoInitialSync(result.NewAccount);
                syncBehavior.DoInitialSync(account);

                // Only the sub-account is returned to the caller. The done message is built from
                // the mail address in the combined-setting response.
                owner.SetState(new FinishState(Result.Finished, new AccountSettingInfo
                {
                    Account = account,
                    ShowMessage = true,
                    Message = string.Format(DrarinixResources.ProvDoneMessage, _combiSetResponse.MailAddr)
                }));
            }
        }

        /// <summary>
        /// Loads a page for signing in with another ID or for switching lines, then goes back to
        /// the normal auth post once that page reports a result.
        /// </summary>
        private class AuIdReAuthState : State
        {
            private CombinedSettingAction _action;

            internal AuIdReAuthState(CombinedSettingAction action)
            {
                // None is rejected here. Every other action is accepted, and any value other than
                // LoginWithOtherId loads the SwitchLine page.
                if (action == CombinedSettingAction.None)
                {
                    throw new ArgumentException();
                }

                _action = action;
            }

            public override Task Execute(DrarinixCreateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    string reauthUri;

                    if (_action == CombinedSettingAction.LoginWithOtherId)
                    {
                        reauthUri = ServerConfiguration.Current.LoginWithOtherIdUri;
                    }
                    else
                    {
                        reauthUri = ServerConfiguration.Current.SwitchLineUri;
                    }

                    owner.WebSource.Value = new UrlWebViewSource
                    {
                        Url = reauthUri
                    };
                });
            }

            public override void OnLoadStarted(DrarinixCreateAccountPageModel owner)
            {
                owner.IsLoading.Value = true;
            }

            /// <summary>
            /// Unlike AuIdAuthState, this state blanks the view before it handles the result.
            /// </summary>
            public override void OnLoadFinished(DrarinixCreateAccountPageModel owner, string content)
            {
                var authResponse = WebResponseParser.Parse<AuIdAuthResponse>(content);

                if (authResponse?.ResultCode == null)
                {
                    owner.IsLoading.Value = false;
                    return;
                }

                // NOTE: CPを読み込み中に結果獲得してしまうと、付近のEntryを誤検出して別のページがロードされてしまう。
                // 結果を獲得したらCPを読み込み中の状態にして入力を止める
                owner.WebSource.Value = new UrlWebViewSource { Url = "about:blank" };

                // Handling runs after the view is blanked because the next state, AuIdAuthState,
                // assigns WebSource in its Execute. Blanking afterwards could replace the page
                // that state has just posted.
                HandleResponse(owner, authResponse);
            }

            private void HandleResponse(DrarinixCreateAccountPageModel owner, AuIdAuthResponse response)
            {
                var responseCode = ResponseCodeHelper.FromJsonCode(response.ResultCode);

                // RequiredParamsNotExists is treated like Success, and both re-enter
                // AuIdAuthState, which posts the line number again.
                if (responseCode == ResponseCode.Success ||
                    responseCode == ResponseCode.RequiredParamsNotExists)
                {
                    // auID隱崎ｨｼ邨先棡繝√ぉ繝・け逕ｻ髱｢縺ｸ
                    owner.SetState(new AuIdAuthState());
                }
                else
                {
                    var errorInfo = new AccountSettingErrorInfo
                    {
                        Message = string.Format(DrarinixResources.ProvErrorWithErrorCode, (int)responseCode)
                    };

                    owner.SetState(new FinishState(Result.Error, errorInfo));
                }
            }
        }

        /// <summary>
        /// Reached when the auth result's number equals the device's line number. It shows the
        /// address with an error confirmation and offers re-authentication or cancel.
        /// </summary>
        private class AuIdAuthErrorState : State
        {
            private string _mailAddress;

            internal AuIdAuthErrorState(string mailAddress)
            {
                _mailAddress = mailAddress;
            }

            public override Task Execute(DrarinixCreateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    owner.CombiMailAddress.Value = _mailAddress;
                    owner.IsErrorConfirmationVisible.Value = true;
                });
            }

            /// <summary>
            /// Any action other than the two re-authentication choices, including None, ends the
            /// flow as Canceled.
            /// </summary>
            public override void ExecuteSelectableAction(DrarinixCreateAccountPageModel owner, CombinedSettingAction action)
            {
                owner.IsErrorConfirmationVisible.Value = false;

                switch (action)
                {
                    case CombinedSettingAction.LoginWithOtherId:
                    case CombinedSettingAction.SwitchLine:
                        owner.SetState(new AuIdReAuthState(action));
                        break;

                    case CombinedSettingAction.Cancel:
                    default:
                        owner.SetState(new FinishState(Result.Canceled));
                        break;
                }
            }
        }

        /// <summary>
        /// Selects which Callback method FinishState invokes.
        /// </summary>
        private enum Result
        {
            Finished,
            Canceled,
            Error
        }

        /// <summary>
        /// Terminal state: it reports the outcome and never calls SetState, so no later state is
        /// entered.
        /// </summary>
        private class FinishState : State
        {
            private Result _result;
            private AccountSettingErrorInfo _errorInfo;
            private AccountSettingInfo _settingInfo;

            /// <summary>
            /// Used for Finished and Canceled. When no settings object is passed, OnFinished
            /// receives null.
            /// </summary>
            internal FinishState(Result result, AccountSettingInfo settingInfo = default(AccountSettingInfo))
            {
                _result = result;
                _settingInfo = settingInfo;
            }

            /// <summary>
            /// Used for Error. Only the error info is stored, so the settings object stays null.
            /// </summary>
            internal FinishState(Result result, AccountSettingErrorInfo errorInfo)
            {
                _result = result;
                _errorInfo = errorInfo;
            }

            /// <summary>
            /// Exactly one Callback method runs for the result. If Callback is null, nothing is
            /// reported.
            /// </summary>
            public override Task Execute(DrarinixCreateAccountPageModel owner)
            {
                return TaskUtil.RunSync(() =>
                {
                    switch (_result)
                    {
                        case Result.Finished:
                            owner.Callback?.OnFinished(_settingInfo);
                            break;

                        case Result.Error:
                            owner.Callback?.OnError(_errorInfo);
                            break;

                        case Result.Canceled:
                            owner.Callback?.OnCanceled();
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Disposed together with the model in Dispose(true).
        /// </summary>
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();

        /// <summary>
        /// State shared with the view: the states write these values, and the bound page reacts to
        /// each change.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<WebViewSource> WebSource { get; } = new Reactive.Bindings.ReactiveProperty<WebViewSource>();
        public Reactive.Bindings.ReactiveProperty<string> UserAgent { get; } = new Reactive.Bindings.ReactiveProperty<string>();
        /// <summary>
        /// Set by states during SIM waits, page loads and requests, and cleared when a step
        /// completes or fails.
        /// </summary>
        public Reactive.Bindings.ReactiveProperty<bool> IsLoading { get; } = new Reactive.Bindings.ReactiveProperty<bool>();
        public Reactive.Bindings.ReactiveProperty<string> CombiMailAddress { get; } = new Reactive.Bindings.ReactiveProperty<string>();
        public Reactive.Bindings.ReactiveProperty<bool> IsAddressConfirmationVisible { get; } = new Reactive.Bindings.ReactiveProperty<bool>();
        public Reactive.Bindings.ReactiveProperty<bool> IsErrorConfirmationVisible { get; } = new Reactive.Bindings.ReactiveProperty<bool>();
    }
}
