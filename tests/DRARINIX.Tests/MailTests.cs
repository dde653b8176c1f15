using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Xamarin.Forms;
using Xunit;
using MailItem = BelriVo.Core.UI.ViewModels.MailListPageViewModel.MailItem;

namespace DRARINIX.Tests
{
    /// <summary>The start, then mail from someone else on the server (two attachments), then the IMAP account made through the form,
    /// whose first sync brings that mail.</summary>
    public sealed class MailAccount : AppStart
    {
        public string Subject { get; } = MailServer.Unique("mail");

        public MailAccount()
        {
            OnMainThread(async () =>
            {
                await MailServer.DeliverAsync(Subject, "body", "a.txt", "b.txt");
                await MailServer.CreateImapAccountAsync(this);
                // The first sync is over when the mail is in the account's store.
                var store = new CommonDataStore();
                var account = (await new AccountManager().GetAllAccountAsync()).Single();
                await Until(() => Task.Run(async () =>
                {
                    foreach (var folder in await store.GetFolderListAsync(account))
                        if ((await store.GetMessageRx(account, folder.FolderId, 1000).ToList()).Any(m => m.Subject == Subject)) return true;
                    return false;
                }));
            }).Wait();
        }
    }

    /// <summary>Jobs on an IMAP account made through the form on the local server: sync and the list, reading, compose and send,
    /// delete, search, notifications.</summary>
    public class MailTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public MailTests(MailAccount app) { _app = app; }

        private async Task<MainPageViewModel> MainPageAsync()
        {
            await _app.App.Navigation.NavigateAsync("/RootPage/NavigationPage/MainPage");
            return await _app.Shown<MainPage, MainPageViewModel>();
        }

        /// <summary>The user taps the inbox on the main page, and waits for the mail with this subject in the list.</summary>
        private async Task<(MailListPageViewModel, MailItem)> InboxListAsync(MainPageViewModel main, string subject)
        {
            IMainPageItem inbox = null;
            await AppStart.Until(() => (inbox = main.Items.SelectMany(g => g).FirstOrDefault(i => i.Model.Folder?.FolderType == FolderType.Inbox)) != null);
            await main.ItemTappedCommand.ExecuteAsync(inbox);
            var list = await _app.Shown<Page, MailListPageViewModel>();
            MailItem mail = null;
            await AppStart.Until(() => (mail = list.MailItems.FirstOrDefault(m => m.Subject == subject)) != null,
                () => "list: " + string.Join(" / ", list.MailItems.Select(m => m.Subject)));
            return (list, mail);
        }

        [Fact(Skip = "waits on issue 13")]
        public Task PullDown_BringsNewMail_IntoTheInboxList() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("sync");
            await MailServer.DeliverAsync(subject, "body");
            var main = await MainPageAsync();

            main.RefreshCommand.Execute();

            var (_, mail) = await InboxListAsync(main, subject);
            Assert.Equal("Sender", mail.Name);
        });

        [Fact(Skip = "waits on issues 13 and 15")]
        public Task AMailWithAttachments_Opens_AndIsMarkedReadOnTheServer() => _app.OnMainThread(async () =>
        {
            var (list, mail) = await InboxListAsync(await MainPageAsync(), _app.Subject);

            list.ItemTappedCommand.Execute(mail);

            await _app.Shown<MailDetailCarouselPage, object>();
            await AppStart.Until(() => MailServer.Has("INBOX", _app.Subject, seen: true));
            Assert.Empty(_app.Crashes);
        });

        [Fact(Skip = "waits on issue 13")]
        public Task ComposeAndSend_TheServerReceivesTheMail() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("send");
            var main = await MainPageAsync();
            main.CreateMailCommand.Execute();
            var composer = await _app.Shown<MailComposerPage, MailComposerPageViewModel>();
            composer.ToEditable.Value = MailServer.Address;
            composer.ToEntryUnfocusedCommand.Execute(null);
            composer.Subject.Value = subject;
            composer.Body.Value = "sent body";

            _ = composer.SendMailCommand.ExecuteAsync();
            await AppStart.TapAlert(AppResources.SendMessageConfirmAlertMessage);

            await AppStart.Until(() => MailServer.Has("INBOX", subject) && MailServer.Has("Sent", subject));
        });

        [Theory(Skip = "waits on issue 13")]
        [InlineData("", nameof(AppResources.MailComposerNotSetDestination))]
        [InlineData("someone@exam", nameof(AppResources.MailComposerNotCompleteInputDestinations))] // typed, not made a recipient
        public Task Send_WithoutARecipient_ShowsWhy(string typedTo, string message) => _app.OnMainThread(async () =>
        {
            (await MainPageAsync()).CreateMailCommand.Execute();
            var composer = await _app.Shown<MailComposerPage, MailComposerPageViewModel>();
            composer.ToEditable.Value = typedTo;

            _ = composer.SendMailCommand.ExecuteAsync();

            await AppStart.TapAlert(AppResources.ResourceManager.GetString(message));
        });

        [Fact(Skip = "waits on issues 13 and 17")]
        public Task DeleteFromTheList_MovesTheMailToTheServersTrash() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("delete");
            await MailServer.DeliverAsync(subject, "body");
            var main = await MainPageAsync();
            main.RefreshCommand.Execute();
            var (_, mail) = await InboxListAsync(main, subject);

            mail.RemoveCommand.Execute(null);

            await AppStart.Until(() => MailServer.Has("Trash", subject) && !MailServer.Has("INBOX", subject));
        });

        [Fact]
        public Task Search_ForAWordOfTheSubject_FindsTheMail() => _app.OnMainThread(async () =>
        {
            (await MainPageAsync()).SearchMailCommand.Execute();
            var search = await _app.Shown<MailFilterConditionSettingPage, MailFilterConditionSettingPageViewModel>();
            await AppStart.Until(() => search.KeywordItems.Any());
            search.KeywordItems.First().Keyword.Value = _app.Subject.Split(' ')[1];
            search.NavigateToSearchResultPageCommand.Execute();

            var results = await _app.Shown<MailSearchResultPage, MailSearchResultPageViewModel>();
            await AppStart.Until(() => results.MailItems.Any(m => m.Subject == _app.Subject));
            Assert.Single(results.MailItems);
        });

        [Fact]
        public Task SearchResults_SavedAsAFilter_ShowOnTheMainPage() => _app.OnMainThread(async () =>
        {
            (await MainPageAsync()).SearchMailCommand.Execute();
            var search = await _app.Shown<MailFilterConditionSettingPage, MailFilterConditionSettingPageViewModel>();
            await AppStart.Until(() => search.KeywordItems.Any());
            search.KeywordItems.First().Keyword.Value = "Sender";
            search.NavigateToSearchResultPageCommand.Execute();
            var results = await _app.Shown<MailSearchResultPage, MailSearchResultPageViewModel>();

            results.ShowSaveFilterAlertCommand.Execute();
            await AppStart.TapAlert(AppResources.SaveFilterAlertTitle); // the name offered

            var main = await MainPageAsync();
            await AppStart.Until(() => main.Items.SelectMany(g => g).Any(i => i.Model.IsFilter && i.Title.Contains("Sender")),
                () => "main page: " + string.Join(" / ", main.Items.SelectMany(g => g).Select(i => i.Title)));
        });

        [Fact(Skip = "waits on issue 13")]
        public Task NewMail_BroughtByAPullDown_IsNotified() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("notify");
            await MailServer.DeliverAsync(subject, "body");

            (await MainPageAsync()).RefreshCommand.Execute();

            await AppStart.Until(() => Android.App.NotificationManager.Posted.Values.Any(n => (n.ContentTitle + " " + n.ContentText).Contains(subject)));
        });
    }
}
