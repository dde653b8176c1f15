using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailComposer;
using Prism.Navigation;
using Unity;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Receiving: an IMAP account as the form creates it (TLS, its default) syncs, then the main page's pull-down.</summary>
    public class MailReceiveTests : IClassFixture<MailServerEnvironment>
    {
        private readonly MailServerEnvironment _env;
        public MailReceiveTests(MailServerEnvironment env) { _env = env; }

        [Fact]
        public Task NewAccountOverTls_SyncsTheDeliveredMessage_AndPullDownBringsTheNextOne() => _env.OnMainThread(async () =>
        {
            var subject = "receive " + Guid.NewGuid().ToString("N");
            await MailServerEnvironment.DeliverAsync(subject, "first body");

            var account = await _env.CreateAccountAsync(MailServerEnvironment.ImapTls, MailServerEnvironment.SubmissionTls, AccountSecureSocketOptions.SslOnConnect);

            var (inbox, message) = await _env.WaitForLocalMessageAsync(account, subject, m => m.IsBodyReceived);
            Assert.Equal(FolderType.Inbox, inbox.FolderType);
            Assert.Equal("sender@drarinix.test", message.From.Address);
            Assert.Contains("first body", await message.GetBodyDataAsync());
            Assert.Superset(new HashSet<FolderType> { FolderType.Inbox, FolderType.Sent, FolderType.Drafts, FolderType.Trash },
                (await _env.LocalMailAsync(account)).Select(f => f.Folder.FolderType).ToHashSet());

            await MailServerEnvironment.DeliverAsync(subject + " 2", "second body");
            DependencyManager.Instance.Container.Resolve<ISyncBehavior>().CheckNewMessageOnMainPage(new List<IAccount> { account });

            await _env.WaitForLocalMessageAsync(account, subject + " 2");
        });
    }

    /// <summary>Sending: a message written in the composer and sent goes out by SMTP submission with login and its copy moves to Sent.</summary>
    public class MailSendTests : IClassFixture<MailServerEnvironment>
    {
        private readonly MailServerEnvironment _env;
        public MailSendTests(MailServerEnvironment env) { _env = env; }

        [Fact]
        public Task ComposedMessage_SentWithLogin_ReachesTheServer_AndItsLocalCopyMovesToSent() => _env.OnMainThread(async () =>
        {
            var account = await _env.CreateAccountAsync(MailServerEnvironment.Imap, MailServerEnvironment.Submission, AccountSecureSocketOptions.None);
            await _env.Results.WaitAsync(account, SessionType.SYNC_FOLDERS);
            var subject = "send " + Guid.NewGuid().ToString("N");

            using var composer = new MailComposerModel();
            await composer.Initialize(_env.Store, new NavigationParameters().SetAccount(account));
            composer.ToDestinations.Add(composer.ValidateAndReturn(MailServerEnvironment.Address));
            composer.Subject.Value = subject;
            composer.Body.Value = "sent body";
            Assert.Equal(EventResult.SUCCESS, (await composer.ValidateMailComposerAsync()).Result); // saves the draft
            Assert.True(await composer.SendMessage());

            await MailServerEnvironment.Until(() => Task.FromResult(MailServerEnvironment.ServerInboxHas(subject)));
            var (folder, _) = await _env.WaitForLocalMessageAsync(account, subject, m => m.MessageKind == MessageKind.SENT);
            Assert.Equal(FolderType.Sent, folder.FolderType);
        });
    }

    /// <summary>A session that can't log in or can't connect reports its error code and stores nothing.</summary>
    public class MailSessionErrorTests : IClassFixture<MailServerEnvironment>
    {
        private readonly MailServerEnvironment _env;
        public MailSessionErrorTests(MailServerEnvironment env) { _env = env; }

        [Theory]
        [InlineData(MailServerEnvironment.Imap, "wrong", ProtocolErrorCodes.RECEIVE_NETWORK_AUTH)]
        [InlineData(10999, "test", ProtocolErrorCodes.RECEIVE_GENERAL)] // nothing listens there: a refused connection
        public Task FirstSync_ThatFails_ReportsTheErrorCode_AndStoresNothing(int imapPort, string password, ProtocolErrorCodes expected) => _env.OnMainThread(async () =>
        {
            var account = await _env.CreateAccountAsync(imapPort, MailServerEnvironment.Submission, AccountSecureSocketOptions.None, password);

            Assert.Equal(expected, await _env.Results.WaitAsync(account, SessionType.SYNC_FOLDERS));
            Assert.All(await _env.LocalMailAsync(account), f =>
            {
                Assert.Equal(FolderType.LocalBox, f.Folder.FolderType); // the account's own local folder, made when it is stored
                Assert.Empty(f.Messages);
            });
        });
    }
}
