using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using MailKit.Search;
using Xamarin.Forms;
using Xunit;
using MailItem = BelriVo.Core.UI.ViewModels.MailListPageViewModel.MailItem;

namespace DRARINIX.Tests
{
    /// <summary>The start, then mail from others on the server (one with two attachments, one with an ISO-2022-JP subject, two to delete
    /// and move) and a folder of the user's own, then the IMAP account made through the form, whose first sync brings that mail.</summary>
    public sealed class MailAccount : AppStart
    {
        public const string OwnFolder = "Archive";
        public string Subject { get; } = MailServer.Unique("mail");
        public string JapaneseSubject { get; } = MailServer.Unique("日本語の件名");
        public string ToDelete { get; } = MailServer.Unique("delete");
        public string ToMove { get; } = MailServer.Unique("move");

        public MailAccount()
        {
            OnMainThread(async () =>
            {
                await MailServer.DeliverAsync(Subject, "body", "a.txt", "b.txt");
                await MailServer.DeliverJapaneseAsync(JapaneseSubject);
                await MailServer.DeliverAsync(ToDelete, "body");
                await MailServer.DeliverAsync(ToMove, "body");
                MailServer.MakeFolder(OwnFolder);
                await MailServer.CreateImapAccountAsync(this);
                // The first sync is over when the mail is in the account's store.
                var store = new CommonDataStore();
                var account = (await new AccountManager().GetAllAccountAsync()).Single();
                await Until(() => Task.Run(async () =>
                {
                    foreach (var folder in await store.GetFolderListAsync(account))
                        if ((await store.GetMessageRx(account, folder.FolderId, 1000).ToList()).Any(m => m.Subject == ToMove)) return true;
                    return false;
                }));
            }).Wait();
        }

        public async Task<MainPageViewModel> MainPageAsync()
        {
            await App.Navigation.NavigateAsync("/RootPage/NavigationPage/MainPage");
            return await Shown<MainPage, MainPageViewModel>();
        }

        /// <summary>The main page's inbox row, once the page lists it.</summary>
        public static async Task<IMainPageItem> InboxAsync(MainPageViewModel main)
        {
            IMainPageItem inbox = null;
            await Until(() => (inbox = main.Items.SelectMany(g => g).FirstOrDefault(i => i.Model.Folder?.FolderType == FolderType.Inbox)) != null);
            return inbox;
        }

        /// <summary>The user taps the inbox on the main page; the list (the mail tab of the list page) comes.</summary>
        public async Task<MailListPageViewModel> InboxListAsync(MainPageViewModel main)
        {
            await main.ItemTappedCommand.ExecuteAsync(await InboxAsync(main));
            await Until(() => Page is TabbedPage tabs && tabs.CurrentPage?.BindingContext is MailListPageViewModel, () => "page shown: " + Page?.GetType().Name);
            return (MailListPageViewModel)((TabbedPage)Page).CurrentPage.BindingContext;
        }

        /// <summary>Waits for the mail with this subject in the list.</summary>
        public static async Task<MailItem> MailAsync(MailListPageViewModel list, string subject)
        {
            MailItem mail = null;
            // A copy of the rows: the list is filled while the test looks.
            await Until(() => (mail = list.MailItems.ToArray().FirstOrDefault(m => m.Subject == subject)) != null,
                () => "list: " + string.Join(" / ", list.MailItems.ToArray().Select(m => m.Subject)));
            return mail;
        }

        /// <summary>The mail page shown (the carousel's current mail).</summary>
        public async Task<(MailDetailCarouselPageViewModel, MailDetailPageViewModel)> DetailAsync(string subject)
        {
            var carousel = await Shown<DRARINIX.Views.MailDetailCarouselPage, MailDetailCarouselPageViewModel>();
            MailDetailPageViewModel Current() => carousel.Position.Value < 0 || carousel.Position.Value >= carousel.DetailPageViewModels.Count ? null
                : carousel.DetailPageViewModels[carousel.Position.Value] as MailDetailPageViewModel;
            await Until(() => Current()?.Subject.Value == subject, () => "mail shown: " + Current()?.Subject.Value);
            return (carousel, Current());
        }

        /// <summary>The pager of the mail page's carousel (its renderer's), which the user swipes.</summary>
        public AndroidX.ViewPager.Widget.ViewPager Pager() => ((BelriVo.Core.Droid.CarouselView.FormsPlugin.Android.CarouselViewRenderer)Xamarin.Forms.Platform.Android.Platform
            .GetRenderer(((Grid)((ContentPage)Page).Content).Children.OfType<BelriVo.Core.UI.CustomViews.CustomCarouselView>().Single())).Control;

        /// <summary>The mail's view the pager shows: its page at the current item.</summary>
        public static Layout<View> ShownPage(AndroidX.ViewPager.Widget.ViewPager pager) => Enumerable.Range(0, pager.ChildCount).Select(pager.GetChildAt)
            .Where(p => pager.Adapter.GetItemPosition(p) == pager.CurrentItem).Select(p => (Layout<View>)((Xamarin.Forms.Platform.Android.VisualElementRenderer<View>)p).Element).SingleOrDefault();

        /// <summary>A user's swipe across the pager: the finger down, moved to the left (to the next mail, step 1) or to the right (step -1), and lifted.</summary>
        public static void Swipe(AndroidX.ViewPager.Widget.ViewPager pager, int step)
        {
            foreach (var (action, x) in new[] { (Android.Views.MotionEventActions.Down, 600f), (Android.Views.MotionEventActions.Move, 600f - 400 * step), (Android.Views.MotionEventActions.Up, 600f - 400 * step) })
                pager.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, action, x, 800, 0));
        }
    }

    /// <summary>Jobs on an IMAP account made through the form on the local server: sync and the list, reading, compose and send,
    /// delete and move, search, notifications.</summary>
    public class MailTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public MailTests(MailAccount app) { _app = app; }

        [Fact]
        public Task MainPageAppearing_SyncsNewMail_IntoTheInboxList() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("appearing");
            await MailServer.DeliverAsync(subject, "body");

            var main = await _app.MainPageAsync();

            await MailAccount.MailAsync(await _app.InboxListAsync(main), subject);
        });

        [Fact]
        public Task PullDown_OnTheInboxList_BringsNewMail() => _app.OnMainThread(async () =>
        {
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            await MailAccount.MailAsync(list, _app.Subject);
            var subject = MailServer.Unique("pull");
            await MailServer.DeliverAsync(subject, "body");

            list.RefreshCommand.Execute();

            Assert.Equal("Sender", (await MailAccount.MailAsync(list, subject)).Name);
        });

        [Fact]
        public Task AnIso2022JpSubject_ReadsInJapanese() => _app.OnMainThread(async () =>
        {
            var list = await _app.InboxListAsync(await _app.MainPageAsync());

            await MailAccount.MailAsync(list, _app.JapaneseSubject);
        });

        [Fact]
        public Task AMailWithAttachments_ShowsTwoAttachmentRows_IsSeenOnTheServer_AndItsFlagReachesTheServer() => _app.OnMainThread(async () =>
        {
            var list = await _app.InboxListAsync(await _app.MainPageAsync());

            list.ItemTappedCommand.Execute(await MailAccount.MailAsync(list, _app.Subject));

            var (carousel, mail) = await _app.DetailAsync(_app.Subject);
            var rows = Rows(MailAccount.ShownPage(_app.Pager())).Single(l => l.BindingContext == mail);
            await AppStart.Until(() => ((ITemplatedItemsView<Cell>)rows).TemplatedItems.Count == 2);
            Assert.Equal(new[] { "a.txt", "b.txt" }, ((ITemplatedItemsView<Cell>)rows).TemplatedItems.Select(c => Texts(((ViewCell)c).View).First().Split('(')[0]));
            await AppStart.Until(() => MailServer.Has("INBOX", _app.Subject, SearchQuery.Seen));
            carousel.FlagMailCommand.Execute();
            await AppStart.Until(() => MailServer.Has("INBOX", _app.Subject, SearchQuery.Flagged));
            Assert.Empty(_app.Crashes);
        });

        private static System.Collections.Generic.IEnumerable<ListView> Rows(Element e) =>
            (e is ListView l ? new[] { l } : Enumerable.Empty<ListView>()).Concat(((IElementController)e).LogicalChildren.SelectMany(Rows));

        private static System.Collections.Generic.IEnumerable<string> Texts(Element e) =>
            (e is Label l && !string.IsNullOrEmpty(l.Text) ? new[] { l.Text } : Enumerable.Empty<string>()).Concat(((IElementController)e).LogicalChildren.SelectMany(Texts));

        /// <summary>The composer opened from the main page, once it has filled its fields: it shows the sender, set with the first subject and body, so what is typed from then on stays.</summary>
        private async Task<MailComposerPageViewModel> ComposerAsync()
        {
            (await _app.MainPageAsync()).CreateMailCommand.Execute();
            var composer = await _app.Shown<MailComposerPage, MailComposerPageViewModel>();
            await AppStart.Until(() => composer.From.Value != null);
            return composer;
        }

        [Fact]
        public Task ComposeAndSend_WithAPickedFile_TheServerReceivesIt_AndKeepsItsCopyInSent() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("send");
            var file = System.IO.Path.Combine(_app.Data, "report.txt");
            System.IO.File.WriteAllText(file, "report");
            Environment.SetEnvironmentVariable("DRARINIX_PICK_FILE", file);
            try
            {
                var composer = await ComposerAsync();
                composer.AttachCommand.Execute(null);
                await AppStart.Until(() => composer.ComposeItems.Any());
                composer.ToEditable.Value = MailServer.Address;
                composer.ToEntryUnfocusedCommand.Execute(null);
                composer.Subject.Value = subject;
                composer.Body.Value = "sent body";

                _ = composer.SendMailCommand.ExecuteAsync();
                await AppStart.TapAlert(AppResources.SendMessageConfirmAlertMessage);

                await AppStart.Until(() => MailServer.Messages("INBOX", subject).Any(m => m.Attachments.Any(a => a.ContentDisposition?.FileName == "report.txt")));
                await AppStart.Until(() => MailServer.Has("Sent", subject));
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_PICK_FILE", null); }
        });

        [Theory]
        [InlineData("", nameof(AppResources.MailComposerNotSetDestination))]
        [InlineData("someone@exam", nameof(AppResources.MailComposerNotCompleteInputDestinations))] // typed, not made a recipient
        public Task Send_WithoutARecipient_ShowsWhy(string typedTo, string message) => _app.OnMainThread(async () =>
        {
            var composer = await ComposerAsync();
            composer.ToEditable.Value = typedTo;

            _ = composer.SendMailCommand.ExecuteAsync();

            await AppStart.TapAlert(AppResources.ResourceManager.GetString(message), Android.Content.DialogInterface.ButtonNegative);
        });

        [Fact]
        public Task Search_ForAWordOfTheSubject_FindsTheMail() => _app.OnMainThread(async () =>
        {
            (await _app.MainPageAsync()).SearchMailCommand.Execute();
            var search = await _app.Shown<MailFilterConditionSettingPage, MailFilterConditionSettingPageViewModel>();
            await AppStart.Until(() => search.KeywordItems.Any());
            search.KeywordItems.First().Keyword.Value = _app.Subject.Split(' ')[1];
            search.NavigateToSearchResultPageCommand.Execute();

            var results = await _app.Shown<MailSearchResultPage, MailSearchResultPageViewModel>();
            await AppStart.Until(() => results.MailItems.ToArray().Any(m => m.Subject == _app.Subject));
            Assert.Single(results.MailItems);
        });

        [Fact]
        public Task SearchResults_SavedAsAFilter_ShowOnTheMainPage() => _app.OnMainThread(async () =>
        {
            (await _app.MainPageAsync()).SearchMailCommand.Execute();
            var search = await _app.Shown<MailFilterConditionSettingPage, MailFilterConditionSettingPageViewModel>();
            await AppStart.Until(() => search.KeywordItems.Any());
            search.KeywordItems.First().Keyword.Value = "Sender";
            search.NavigateToSearchResultPageCommand.Execute();
            var results = await _app.Shown<MailSearchResultPage, MailSearchResultPageViewModel>();

            results.ShowSaveFilterAlertCommand.Execute();
            await AppStart.TapAlert(AppResources.SaveFilterAlertTitle); // the name offered

            var main = await _app.Shown<MainPage, MainPageViewModel>(); // the page the save goes on to, not a second navigation racing it
            await AppStart.Until(() => main.Items.SelectMany(g => g).Any(i => i.Model.IsFilter && i.Title.Contains("Sender")),
                () => "main page: " + string.Join(" / ", main.Items.SelectMany(g => g).Select(i => i.Title)));
        });

    }

    /// <summary>Job: another app's "send mail to" (a mailto: intent to MailToActivity) opens the composer filled.</summary>
    public class MailToTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public MailToTests(MailAccount app) { _app = app; }

        [Fact]
        public Task MailTo_OpensTheComposer_WithTheRecipientAndSubject() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("mailto");
            var context = Android.App.Application.Context;

            context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionSendto, Android.Net.Uri.Parse("mailto:hanako@drarinix.test?subject=" + Uri.EscapeDataString(subject)))
                .SetClassName(context, "com.drarinix.android.aumail.MailToActivity").AddFlags(Android.Content.ActivityFlags.NewTask));

            var composer = await _app.Shown<MailComposerPage, MailComposerPageViewModel>();
            await AppStart.Until(() => composer.Subject.Value == subject && composer.ToDestinations.Any(d => d.Address == "hanako@drarinix.test"),
                () => $"subject '{composer.Subject.Value}', to {string.Join(",", composer.ToDestinations.Select(d => d.Address))}");
        });
    }

    /// <summary>Job: the folder list shows the server's unread count. A start of its own, so that the other mail tests' changes to the mailbox don't come between.</summary>
    public class UnreadCountTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public UnreadCountTests(MailAccount app) { _app = app; }

        [Fact]
        public Task InboxUnreadCount_IsTheServersUnseenCount_AfterAPullDown() => _app.OnMainThread(async () =>
        {
            var main = await _app.MainPageAsync();
            var inbox = await MailAccount.InboxAsync(main);

            await MailServer.DeliverAsync(MailServer.Unique("unread"), "body"); // an unseen mail that only a pull-down brings

            // The main page rebuilds its items about 3 s after a sync's changes. The mailbox is shared with other tests, which may
            // change it again after a pull: the user pulls down again when the count has had its time.
            var unseen = -1;
            var pulled = DateTime.MinValue;
            await AppStart.Until(async () =>
            {
                if ((inbox = await MailAccount.InboxAsync(main)).Model.UnreadCount.Value == unseen) return true;
                if (!main.IsRefreshing.Value && DateTime.UtcNow - pulled > TimeSpan.FromSeconds(5))
                {
                    unseen = await Task.Run(MailServer.UnseenInInbox); // what the pull-down finds
                    main.RefreshCommand.Execute();
                    pulled = DateTime.UtcNow;
                }
                return false;
            }, () => $"unread {inbox.Model.UnreadCount.Value}, unseen on the server {unseen}");
        });
    }

    /// <summary>Job: delete and move from the list reach the server. A start of its own, so that the other mail tests' changes to the mailbox don't come between.</summary>
    public class DeleteAndMoveTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public DeleteAndMoveTests(MailAccount app) { _app = app; }

        [Fact]
        public Task DeleteAndMove_FromTheList_ReachTheServer_AndStayGoneAfterARefresh() => _app.OnMainThread(async () =>
        {
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            var delete = await MailAccount.MailAsync(list, _app.ToDelete);
            var move = await MailAccount.MailAsync(list, _app.ToMove);

            list.StartMultipleSelectionCommand.Execute();
            delete.IsSelected.Value = true;
            list.DeleteSelectedItemCommand.Execute();
            await AppStart.TapAlert(BelriVo.Core.UI.Utility.ResourceUtil.GetString("RemoveSelectedMailConfirmAlertMessage"));
            await AppStart.Until(() => move.IsSelected.Value == false && list.MailItems.ToArray().All(m => m.Subject != _app.ToDelete));
            list.StartMultipleSelectionCommand.Execute();
            move.IsSelected.Value = true;
            list.MoveToFolderCommand.Execute();
            await AppStart.TapRow(MailAccount.OwnFolder);

            await AppStart.Until(() => MailServer.Has("Trash", _app.ToDelete) && !MailServer.Has("INBOX", _app.ToDelete));
            await AppStart.Until(() => MailServer.Has(MailAccount.OwnFolder, _app.ToMove) && !MailServer.Has("INBOX", _app.ToMove));
            var refreshed = list.IsRefreshing.SkipWhile(r => !r).FirstAsync(r => !r).Timeout(AppStart.Timeout).ToTask();
            list.RefreshCommand.Execute();
            await refreshed;
            Assert.DoesNotContain(list.MailItems, m => m.Subject == _app.ToDelete || m.Subject == _app.ToMove);
        });
    }

    /// <summary>Job: new mail is notified, and its notice opens the mail. A start of its own, so that the other mail tests' changes to the mailbox don't come between.</summary>
    public class NotificationTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public NotificationTests(MailAccount app) { _app = app; }

        [Fact]
        public Task NewMail_IsNotified_AndTappingTheNotification_OpensItInTheRunningApp() => _app.OnMainThread(async () =>
        {
            var main = await _app.MainPageAsync();
            await MailAccount.InboxAsync(main);
            await AppStart.Until(() => !main.IsRefreshing.Value); // the sync of its appearing
            var subject = MailServer.Unique("notify");
            await MailServer.DeliverAsync(subject, "body");

            var before = Android.App.NotificationManager.Posted.Values.ToList();

            main.RefreshCommand.Execute();

            await MailAccount.MailAsync(await _app.InboxListAsync(main), subject);
            // The new-mail notice of the mail just delivered, that this sync posted. Not any new notice: the sync also notifies older
            // mail it had not stored yet, and a sync of an earlier start (another data folder, as another phone) may still post its own.
            Android.App.Notification notice = null;
            await AppStart.Until(() => (notice = Android.App.NotificationManager.Posted.Values.FirstOrDefault(n => !before.Contains(n) && n.ContentIntent != null && n.ContentText.StartsWith(subject))) != null);
            Android.App.Application.Context.StartActivity(new Android.Content.Intent(notice.ContentIntent.Intent).AddFlags(Android.Content.ActivityFlags.NewTask));
            var (_, mail) = await _app.DetailAsync(subject); // the mail's page
            // As its reader, until the page has loaded the mail: its parts' structure is in, and no load is running. A page closed sooner makes its mail's
            // model after it is closed, and nothing ends that model's loads, as a process's end would: they ran into the next start's data.
            await AppStart.Until(() => ((BelriVo.Core.UI.Models.MailDetailPageModel)mail.Model).Message.IsBodyStructureReceived && !mail.IsDataLoading.Value);
            Assert.Same(_app.Activity, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
        });
    }
}
