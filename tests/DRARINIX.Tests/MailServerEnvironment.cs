using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace DRARINIX.Tests
{
    /// <summary>
    /// Per test class: the core environment, the Android application of the core created and its OnCreate run
    /// (it registers the real IMAP/SMTP services), the session results recorded, and the test servers of
    /// tests/servers.sh (127.0.0.1, user test) with an empty mailbox.
    /// </summary>
    public sealed class MailServerEnvironment : IDisposable
    {
        public const string Address = "test@drarinix.test";
        public const int Imap = 10143, ImapTls = 10993, Submission = 10587, SubmissionTls = 10465, Relay = 10025;
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        public CoreEnvironment Core { get; } = new CoreEnvironment();
        public SessionResults Results { get; } = new SessionResults();
        public CommonDataStore Store { get; } = new CommonDataStore();

        private readonly UiEnvironment.MainLooper _mainThread = new UiEnvironment.MainLooper();
        private readonly List<IAccount> _accounts = new List<IAccount>();

        public MailServerEnvironment()
        {
            EmptyServerMailbox();
            // As Android does on its main thread: the application is created and its OnCreate run.
            OnMainThread(() =>
            {
                new Android.App.Instrumentation().CallApplicationOnCreate(new CoreApplication());
                return Task.CompletedTask;
            }).Wait();
            ProtocolTaskManager.Subscribe(Results);
        }

        /// <summary>Runs a test's steps on the app's main thread, as the pages run them (the local store refuses it reads there).</summary>
        public Task OnMainThread(Func<Task> steps) => _mainThread.Run(steps);

        /// <summary>The account as ImapAccountCreatePageViewModel builds it from the form, stored and its first sync
        /// started as ImapAccountCreatePageModel does when the user presses OK.</summary>
        public async Task<IAccount> CreateAccountAsync(int imapPort, int smtpPort, AccountSecureSocketOptions security, string password = "test")
        {
            var builder = new AccountBuilder();
            builder.ProtocolType(ProtocolType.IMAP);
            builder.MailAddress(Address);
            builder.ReceiveUserName("test");
            builder.AccountName(Address);
            builder.ReceivePassword(password);
            builder.SendUserName("test");
            builder.SendPassword(password);
            builder.SendServerAddress("127.0.0.1");
            builder.ReceiveServerAddress("127.0.0.1");
            builder.SendPort(smtpPort);
            builder.ReceivePort(imapPort);
            builder.ServiceType(AccountServiceType.DocomoMail);
            builder.SendAuthentication(AccountAuthenticationType.UserNamePassword);
            builder.SendSecurity(security);
            builder.ReceiveAuthentication(AccountAuthenticationType.UserNamePassword);
            builder.ReceiveSecurity(security);
            builder.PushAccountId("aaafeefw");
            var account = await new ImapAccountCreatePageModel().CreateAccount(builder.Build());
            lock (_accounts) _accounts.Add(account);
            return account;
        }

        /// <summary>Delivers a message to test@drarinix.test through the relay and waits until it is in the server's INBOX.</summary>
        public static async Task DeliverAsync(string subject, string body)
        {
            using (var smtp = new MailKit.Net.Smtp.SmtpClient())
            {
                await smtp.ConnectAsync("127.0.0.1", Relay, SecureSocketOptions.None);
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress("Sender", "sender@drarinix.test"));
                message.To.Add(new MailboxAddress("Test", Address));
                message.Subject = subject;
                message.Body = new TextPart("plain") { Text = body };
                await smtp.SendAsync(message);
                await smtp.DisconnectAsync(true);
            }
            await Until(() => Task.FromResult(ServerInboxHas(subject)));
        }

        /// <summary>Whether the server's INBOX holds a message with this subject (read with plain MailKit).</summary>
        public static bool ServerInboxHas(string subject)
        {
            using var imap = Connect();
            imap.Inbox.Open(FolderAccess.ReadOnly);
            return imap.Inbox.Search(MailKit.Search.SearchQuery.SubjectContains(subject)).Count > 0;
        }

        /// <summary>The account's local folders and the messages stored in them, read as the pages read them (off the main thread).</summary>
        public Task<List<(IFolder Folder, IList<IMessage> Messages)>> LocalMailAsync(IAccount account) => Task.Run(async () =>
        {
            var result = new List<(IFolder, IList<IMessage>)>();
            foreach (var folder in await Store.GetFolderListAsync(account))
                result.Add((folder, await Store.GetMessageRx(account, folder.FolderId, 1000).ToList()));
            return result;
        });

        /// <summary>Waits (bounded) until the account's local store holds a message with this subject that passes the check.</summary>
        public async Task<(IFolder Folder, IMessage Message)> WaitForLocalMessageAsync(IAccount account, string subject, Func<IMessage, bool> check = null)
        {
            (IFolder, IMessage) found = default;
            var local = "";
            await Until(async () =>
            {
                var mail = await LocalMailAsync(account);
                local = string.Join(", ", mail.Select(f => $"{f.Folder.FolderName}: {string.Join("/", f.Messages.Select(m => m.Subject))}"));
                found = mail.SelectMany(f => f.Messages.Select(m => (f.Folder, m)))
                    .FirstOrDefault(x => x.m.Subject == subject && (check == null || check(x.m)));
                return found.Item2 != null;
            }, () => $"local mail: {local}; sessions: {Results}");
            return found;
        }

        public static async Task Until(Func<Task<bool>> condition, Func<string> state = null)
        {
            var deadline = DateTime.UtcNow + Timeout;
            while (!await condition())
            {
                if (DateTime.UtcNow > deadline) throw new TimeoutException("timed out; " + state?.Invoke());
                await Task.Delay(500);
            }
        }

        public void Dispose()
        {
            // The accounts' protocol work is stopped and awaited, so none of it runs on into the next class's store.
            Task.WaitAll(_accounts.Select(ProtocolTaskManager.CancelAndFreezeAsync).ToArray(), Timeout);
            ProtocolTaskManager.Unsubscribe(Results);
            EmptyServerMailbox();
            Core.Dispose();
        }

        private static ImapClient Connect()
        {
            var imap = new ImapClient();
            imap.Connect("127.0.0.1", Imap, SecureSocketOptions.None);
            imap.Authenticate("test", "test");
            return imap;
        }

        private static void EmptyServerMailbox()
        {
            using var imap = Connect();
            foreach (var folder in imap.GetFolders(imap.PersonalNamespaces[0]).Append(imap.Inbox).Distinct())
            {
                if (!folder.Attributes.HasFlag(FolderAttributes.NoSelect) && folder.Open(FolderAccess.ReadWrite) > 0)
                {
                    folder.AddFlags(new UniqueIdRange(UniqueId.MinValue, UniqueId.MaxValue), MessageFlags.Deleted, true);
                    folder.Expunge();
                }
            }
        }

        private sealed class CoreApplication : BelriVo.Core.Droid.BelriVoCoreApplication
        {
            public CoreApplication() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
        }

        /// <summary>What the protocol sessions report to their subscribers: the result code of each, per account.</summary>
        public sealed class SessionResults : IProtocolNotification
        {
            private readonly List<(int AccountId, SessionType Type, ProtocolErrorCodes Code)> _results = new List<(int, SessionType, ProtocolErrorCodes)>();

            /// <summary>Waits (bounded) for the account's first session result of this type.</summary>
            public async Task<ProtocolErrorCodes> WaitAsync(IAccount account, SessionType type)
            {
                ProtocolErrorCodes code = default;
                await Until(() =>
                {
                    lock (_results)
                    {
                        var hit = _results.FirstOrDefault(r => r.AccountId == account.AccountId && r.Type == type);
                        code = hit.Code;
                        return Task.FromResult(hit.AccountId == account.AccountId && hit.Type == type);
                    }
                }, ToString);
                return code;
            }

            public override string ToString()
            {
                lock (_results) return string.Join(", ", _results.Select(r => $"{r.AccountId} {r.Type} {r.Code}"));
            }

            public void OnSessionResult(IAccount account, SessionType type, ISessionResult result, TriggerType trigger)
            {
                lock (_results) _results.Add((account.AccountId, type, result.ErrorCodes));
            }

            public void OnSessionStart(IAccount account, SessionType type, TriggerType trigger) { }
            public void OnSessionProgress(IAccount account, SessionType type, SessionProgress progress) { }
            public void OnSessionInterrupt(IAccount account, SessionType type, TriggerType trigger) { }
            public void OnNewMessages(IAccount account, SessionType type, IFolder folder, IList<long> ids, TriggerType trigger) { }
            public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType type, IFolder folder, DateTime date) { }
            public void OnBodyReceived(IAccount account, SessionType type, IFolder folder, long id) { }
            public void OnBodyStructureReceived(IAccount account, SessionType type, IFolder folder, TriggerType trigger) { }
            public void OnRequestBodyStructure(IAccount account, SessionType type, IFolder folder, TriggerType trigger) { }
            public void OnRequestAllParts(IAccount account, SessionType type, IFolder folder, TriggerType trigger) { }
            public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger) { }
        }
    }
}
