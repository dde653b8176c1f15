using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using MimeKit;

namespace DRARINIX.Tests
{
    /// <summary>The local servers of tests/servers.sh (127.0.0.1, user test, password test), and the IMAP account the user makes on them.</summary>
    public static class MailServer
    {
        public const string Address = "test@drarinix.test";

        /// <summary>What the user does: after the start, the IMAP account form filled for the local server (its plain ports, STARTTLS) and OK;
        /// the main page comes.</summary>
        public static async Task<MainPageViewModel> CreateImapAccountAsync(AppStart app, string password = "test", string address = Address)
        {
            (await FillImapAccountFormAsync(app, password, address)).OkCommand.Execute();
            return await app.Shown<MainPage, MainPageViewModel>();
        }

        /// <summary>The IMAP account form opened and filled for the local server, not yet sent.</summary>
        public static async Task<ImapAccountCreatePageViewModel> FillImapAccountFormAsync(AppStart app, string password = "test", string address = Address)
        {
            await app.App.Navigation.NavigateAsync("/NavigationPage/ImapAccountCreatePage");
            var form = await app.Shown<ImapAccountCreatePage, ImapAccountCreatePageViewModel>();
            form.Address.Value = address;
            form.ImapUserName.Value = form.SmtpUserName.Value = "test";
            form.ImapPassWord.Value = form.SmtpPassWord.Value = password;
            form.ImapServerAddress.Value = form.SmtpServerAddress.Value = "127.0.0.1";
            form.ImapServerPort.Value = "10143";
            form.SmtpServerPort.Value = "10587";
            return form;
        }

        /// <summary>Mail from someone else, put into the server's INBOX (unseen).</summary>
        public static Task DeliverAsync(string subject, string body, params string[] attachments)
        {
            var message = new MimeMessage { Subject = subject };
            message.From.Add(new MailboxAddress("Sender", "sender@drarinix.test"));
            message.To.Add(new MailboxAddress("Test", Address));
            var builder = new BodyBuilder { TextBody = body };
            foreach (var name in attachments) builder.Attachments.Add(name, System.Text.Encoding.UTF8.GetBytes("content of " + name));
            message.Body = builder.ToMessageBody();
            return DeliverAsync(message);
        }

        /// <summary>Mail as a Japanese mailer sends it: the subject in ISO-2022-JP.</summary>
        public static Task DeliverJapaneseAsync(string subject)
        {
            var message = new MimeMessage();
            message.Headers.Replace(HeaderId.Subject, System.Text.CodePagesEncodingProvider.Instance.GetEncoding("iso-2022-jp"), subject);
            message.From.Add(new MailboxAddress("Sender", "sender@drarinix.test"));
            message.To.Add(new MailboxAddress("Test", Address));
            message.Body = new TextPart("plain") { Text = "body" };
            return DeliverAsync(message);
        }

        private static Task DeliverAsync(MimeMessage message)
        {
            using var imap = Connect();
            imap.Inbox.Append(message);
            return Task.CompletedTask;
        }

        /// <summary>A folder of the user's own on the server, made if missing.</summary>
        public static void MakeFolder(string name)
        {
            using var imap = Connect();
            var root = imap.GetFolder(imap.PersonalNamespaces[0]);
            if (!root.GetSubfolders().Any(f => f.Name == name)) root.Create(name, true);
        }

        private static ImapClient Connect()
        {
            var imap = new ImapClient();
            imap.Connect("127.0.0.1", 10143, SecureSocketOptions.None);
            imap.Authenticate("test", "test");
            return imap;
        }

        public static bool HasFolder(string name)
        {
            using var imap = Connect();
            return imap.GetFolders(imap.PersonalNamespaces[0]).Any(f => f.Name == name);
        }

        /// <summary>The messages in the server's folder with this subject (and these flags, if given), read with plain MailKit.</summary>
        public static IList<MimeMessage> Messages(string folder, string subject, SearchQuery also = null)
        {
            using var imap = Connect();
            var mailbox = folder == "INBOX" ? imap.Inbox : imap.GetFolder(folder);
            mailbox.Open(FolderAccess.ReadOnly);
            var query = SearchQuery.SubjectContains(subject);
            return mailbox.Search(also == null ? query : query.And(also)).Select(uid => mailbox.GetMessage(uid)).ToList();
        }

        public static bool Has(string folder, string subject, SearchQuery also = null) => Messages(folder, subject, also).Count > 0;

        public static int UnseenInInbox()
        {
            using var imap = Connect();
            imap.Inbox.Open(FolderAccess.ReadOnly);
            return imap.Inbox.Search(SearchQuery.NotSeen).Count;
        }

        public static string Unique(string what) => what + " " + Guid.NewGuid().ToString("N").Substring(0, 12);
    }
}
