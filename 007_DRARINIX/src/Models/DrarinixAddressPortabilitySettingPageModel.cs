/*
 * Runs the address portability setup inside a web view: Initialize picks the start URL and user
 * agent, and when a page at one of the recognized addresses finishes loading, its content is
 * handed to a background task. That task walks a chain of state objects, each of whose
 * ExecuteAsync does one step and returns the next state, or null to stop. The chain parses the
 * page into a SettingResponse, checks that all required fields are present, and inspects the
 * primary account. An IMAP primary account must match the response's user id and loses its other
 * SMTP accounts; a missing or POP primary account skips both checks. Then come migration to IMAP,
 * initial sync and polling setup, a device information update and a success event. Every failure
 * reaches the page as a Fail event on Subject, and an exception in any step becomes a single Fail
 * event.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DRARINIX.Common.Account;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.CustomViews;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;
using DRARINIX.InAppBackup;
using DRARINIX.Resources;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI;
using Reactive.Bindings;
using Unity;
using Xamarin.Forms;
using Xamarin.Essentials;
using BelriVo.Core.Protocol;

namespace DRARINIX.Models
{
    public class DrarinixAddressPortabilitySettingPageModel : IDrarinixAddressPortabilitySettingPageModel, IDisposable
    {
        private const string LogTag = nameof(DrarinixAddressPortabilitySettingPageModel);
        private bool _disposed;

        /// <summary>
        /// Set to true when a recognized page starts loading and again when handling begins; the
        /// shown code never sets it back to false.
        /// </summary>
        public ReactiveProperty<bool> IsScraping { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// The page's only feedback channel for the result; events are pushed from the background
        /// task, not from the UI thread.
        /// </summary>
        public Subject<AddressPortabilitySettingEvent> Subject { get; } = new Subject<AddressPortabilitySettingEvent>();
        public ReactiveProperty<WebViewSource> WebSource { get; } = new ReactiveProperty<WebViewSource>();
        public ReactiveProperty<string> UserAgent { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// isReProv selects ReProvUrl, otherwise RegistrationUrl; UserAgent is assigned before
        /// WebSource, so it is already in place when the new source is set.
        /// </summary>
        public void Initialize(bool isReProv)
        {
            var settings = DependencyManager.Instance.Container.Resolve<IAddressPortability>();
            var config = ServerConfiguration.Current;
            UserAgent.Value = config.UserAgent;
            string url = isReProv ? settings.ReProvUrl : settings.RegistrationUrl;
            WebSource.Value = new UrlWebViewSource()
            {
                Url = url,
            };
        }

        public void OnDownloadStart(DownloadData data)
        {
        }

        /// <summary>
        /// Uses plain string equality against three fixed addresses, so the match is exact and
        /// case-sensitive; an added query string or trailing slash means the page is not scraped.
        /// </summary>
        internal static bool IsScrapingUrl(string url)
        {
            return url == "https://set.mail.xx.carrier.example/po/app/mailset" ||
                    url == "https://set.mail.carrier.example/po/app/mailset" ||
                    url == "https://set.mail.carrier.example/tpo/app/mailset";
        }

        /// <summary>
        /// Only raises the flag; the actual scraping waits until OnLoadFinished sees the same
        /// address.
        /// </summary>
        public void OnLoadStarted(string url)
        {
            if (IsScrapingUrl(url))
            {
                IsScraping.Value = true;
            }
        }

        /// <summary>
        /// Fire-and-forget: this returns before handling finishes, and exceptions from the chain
        /// are caught inside HandleSettingJsonInternalAsync and turned into Fail events.
        /// </summary>
        public void OnLoadFinished(WebPageData pageData)
        {
            if (IsScrapingUrl(pageData.Url))
            {
                Task.Run(async () =>
                 {
                     await HandleSettingJsonAsync(pageData);
                 });
            }
        }

        public void HandleHttpAuth(IHttpAuthHandler handler)
        {
        }

        /// <summary>
        /// Runs states until one returns null. For example, with a POP primary account the order is
        /// Parse, Validate, CheckCurrentAccount, Migrate, SetupAccount, UpdateSim, Finish, then
        /// null. An exception in any state ends the loop with one Fail event, and steps already
        /// completed, such as deleted sub-accounts or a migration, are not undone here.
        /// </summary>
        internal static async Task HandleSettingJsonInternalAsync(IAddressPortabilitySettingState state, WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
        {
            try
            {
                do
                {
                    state = await state.ExecuteAsync(data, subject);
                } while (state != null);
            }
            catch (Exception)
            {
                subject.OnNext(new AddressPortabilitySettingEvent
                {
                    Message = DrarinixResources.AddressPortabilityFailedToScraping,
                    Type = AddressPortabilitySettingEvent.EventType.Fail,
                });
            }
        }

        /// <summary>
        /// Every run starts at ParseHtmlState, built from the loaded page's Content.
        /// </summary>
        internal async Task HandleSettingJsonAsync(WebPageData data)
        {
            IsScraping.Value = true;
            await HandleSettingJsonInternalAsync(new ParseHtmlState(data.Content), data, Subject);
        }

        /// <summary>
        /// All seven fields must be non-null and non-empty; a response that is complete except for
        /// a null ImapAddress returns false and ends the chain with a Fail event.
        /// </summary>
        internal static bool IsValidResponse(SettingResponse response)
        {
            return !string.IsNullOrEmpty(response.MailAddr) &&
                    !string.IsNullOrEmpty(response.ImapId) &&
                    !string.IsNullOrEmpty(response.ImapPassword) &&
                    !string.IsNullOrEmpty(response.ImapAddress) &&
                    !string.IsNullOrEmpty(response.SmtpId) &&
                    !string.IsNullOrEmpty(response.SmtpPassword) &&
                    !string.IsNullOrEmpty(response.SmtpAddress);
        }

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Parses the content captured in its constructor rather than data.Content; a null parse
        /// result sends a Fail event and stops the chain.
        /// </summary>
        public class ParseHtmlState : IAddressPortabilitySettingState
        {
            private readonly string _content;

            public ParseHtmlState(string content)
            {
                _content = content;
            }

            public Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var response = WebResponseParser.Parse<SettingResponse>(_content);
                if (response != null)
                {
                    return Task.FromResult<IAddressPortabilitySettingState>(new ValidateResponseState(response));
                }
                else
                {
                    subject.OnNext(new AddressPortabilitySettingEvent
                    {
                        Message = DrarinixResources.AddressPortabilityFailedToScraping,
                        Type = AddressPortabilitySettingEvent.EventType.Fail,
                    });
                    return Task.FromResult<IAddressPortabilitySettingState>(null);
                }
            }
        }

        /// <summary>
        /// Guards the later states, which read the response's fields, by running IsValidResponse
        /// first; an invalid response sends a Fail event and returns null.
        /// </summary>
        public class ValidateResponseState : IAddressPortabilitySettingState
        {
            internal SettingResponse _response { get; }

            public ValidateResponseState(SettingResponse response)
            {
                _response = response;
            }

            public Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                if (!IsValidResponse(_response))
                {
                    subject.OnNext(new AddressPortabilitySettingEvent
                    {
                        Message = DrarinixResources.AddressPortabilityFailedToScraping,
                        Type = AddressPortabilitySettingEvent.EventType.Fail,
                    });
                    return Task.FromResult<IAddressPortabilitySettingState>(null);

                }
                else
                {
                    return Task.FromResult<IAddressPortabilitySettingState>(new CheckCurrentAccountState(_response));
                }
            }
        }

        /// <summary>
        /// Chooses the branch: with no primary account or a POP primary account it goes straight to
        /// MigrateAccountState, skipping the user id check and the sub-account deletion; any other
        /// protocol goes to CheckMailAddressState.
        /// </summary>
        public class CheckCurrentAccountState : IAddressPortabilitySettingState
        {
            /// <summary>
            /// A settable property, so the account source can be replaced after construction.
            /// </summary>
            internal AccountManager _manager { get; set; } = new AccountManager();

            private readonly SettingResponse _response;

            public CheckCurrentAccountState(SettingResponse response)
            {
                _response = response;
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(_manager);
                if (account == null || account.ProtocolType == ProtocolType.Pop)
                {
                    return new MigrateAccountState(_response);
                }
                else
                {
                    return new CheckMailAddressState(_response);
                }
            }
        }

        /// <summary>
        /// Compares the primary account's ReceiveUserName with ImapId using string Equals, which is
        /// exact and case-sensitive; on a mismatch it sends the different-user-id Fail event and
        /// ends the chain before any account is changed.
        /// </summary>
        public class CheckMailAddressState : IAddressPortabilitySettingState
        {
            internal SettingResponse _response { get; }
            internal AccountManager _manager { get; set; } = new AccountManager();

            public CheckMailAddressState(SettingResponse response)
            {
                _response = response;
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(_manager);
                if (!account.ReceiveUserName.Equals(_response.ImapId))
                {
                    subject.OnNext(new AddressPortabilitySettingEvent
                    {
                        Message = DrarinixResources.AddressPortabilityDifferentUserId,
                        Type = AddressPortabilitySettingEvent.EventType.Fail,
                    });
                    return null;
                }
                return new DeleteSubAccountsState(_response);
            }
        }

        /// <summary>
        /// Removes every SMTP-protocol account except the primary one, then continues to migration.
        /// </summary>
        public class DeleteSubAccountsState : IAddressPortabilitySettingState
        {
            internal SettingResponse _response { get; }
            internal AccountManager _manager { get; set; } = new AccountManager();

            public DeleteSubAccountsState(SettingResponse response)
            {
                _response = response;
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_manager);
                var subaccounts = (await _manager.GetAllAccountAsync()).Where(x => x.ProtocolType == ProtocolType.Smtp && x.AccountId != primaryAccount.AccountId);
                // ToList fixes the set to delete before the call, so the deferred Where query is
                // not evaluated while deletion is in progress.
                await _manager.DeleteAccountAsync(subaccounts.ToList());
                return new MigrateAccountState(_response);
            }
        }

        /// <summary>
        /// Converts the current primary account to an IMAP account using the scraped settings; the
        /// migration result's NewAccount is what all later states work on.
        /// </summary>
        public class MigrateAccountState : IAddressPortabilitySettingState
        {
            internal SettingResponse _response { get; }
            internal AccountManager _manager { get; set; } = new AccountManager();
            internal Account.AccountMigration _migration { get; set; } = new Account.AccountMigration();

            public MigrateAccountState(SettingResponse response)
            {
                _response = response;
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var account = await DrarinixAccountManager.GetPrimaryAccountAsync(_manager);
                var migrationResult = await _migration.MigrateToImapAccountAsync(account, _response, AccountServiceType.DrarinixMail);
                return new SetupAccountState(migrationResult.NewAccount);
            }
        }

        /// <summary>
        /// Starts initial sync on the new account, which is called without await, then sets a
        /// polling period of 15 followed by the Normal polling setting.
        /// </summary>
        public class SetupAccountState : IAddressPortabilitySettingState
        {
            internal IAccount _newAccount { get; }

            public SetupAccountState(IAccount newAccount)
            {
                _newAccount = newAccount;
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var syncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
                syncBehavior.DoInitialSync(_newAccount);
                await SetPollingPeriodAsync(15);
                await SetPollingSettingAsync(PollingSettingType.Normal);
                return new UpdateSimState(_newAccount);
            }

            /// <summary>
            /// Virtual wrapper around the static settings call, so a subclass can override the
            /// write.
            /// </summary>
            internal virtual async Task SetPollingPeriodAsync(int value)
            {
                await AddressPortabilitySettings.SetPollingPeriodAsync(value);
            }

            internal virtual async Task SetPollingSettingAsync(PollingSettingType type)
            {
                await AddressPortabilitySettings.SetPollingSettingAsync(type);
            }
        }

        /// <summary>
        /// Writes one device information record built from the builder's line number and subscriber
        /// id fields, then passes the new account on to FinishState.
        /// </summary>
        public class UpdateSimState : IAddressPortabilitySettingState
        {
            internal readonly IAccount _newAccount;

            /// <summary>
            /// Created in the constructor but settable, so another data store can be assigned
            /// before ExecuteAsync runs.
            /// </summary>
            internal CommonDataStore DataStore { get; set; }

            public UpdateSimState(IAccount newAccount)
            {
                _newAccount = newAccount;
                DataStore = new CommonDataStore();
            }

            public async Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                var device = new DeviceInformationContainerBuilder()
                    .Line1Number("")
                    .SubscriberId("")
                    .Build();
                await DataStore.UpdateDeviceInformationAsync(device);
                return new FinishState(_newAccount);
            }
        }

        /// <summary>
        /// The only state that reports success; the message is formatted with the new account's
        /// MailAddress, and null ends the loop.
        /// </summary>
        public class FinishState : IAddressPortabilitySettingState
        {
            private IAccount _newAccount { get; }

            public FinishState(IAccount newAccount)
            {
                _newAccount = newAccount;
            }

            public Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject)
            {
                subject.OnNext(new AddressPortabilitySettingEvent
                {
                    Message = String.Format(DrarinixResources.AddressPortabilitySucceedScraping, _newAccount.MailAddress),
                    Type = AddressPortabilitySettingEvent.EventType.Success,
                });
                return Task.FromResult<IAddressPortabilitySettingState>(null);

            }
        }

        /// <summary>
        /// Contract for each step: do the work, report failures on the subject, and return the next
        /// state or null to stop.
        /// </summary>
        public interface IAddressPortabilitySettingState
        {
            Task<IAddressPortabilitySettingState> ExecuteAsync(WebPageData data, Subject<AddressPortabilitySettingEvent> subject);
        }

        /// <summary>
        /// The finalizer passes false, so _disposable is left alone when called from garbage
        /// collection.
        /// </summary>
        ~DrarinixAddressPortabilitySettingPageModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// _disposed makes repeated calls harmless; only the explicit Dispose path disposes
        /// _disposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                _disposable.Dispose();
            }
        }
    }
}
