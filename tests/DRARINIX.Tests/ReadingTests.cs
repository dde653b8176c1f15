using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.ViewModels;
using DRARINIX.Views;
using MailKit.Search;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Jobs on the mail read: swiping from mail to mail, an attachment's Open/Save sheet, the launcher badge, and a folder's notification, which opens the phone's own settings screen.</summary>
    public class ReadingTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public ReadingTests(MailAccount app) { _app = app; }

        [Fact]
        public Task AnAttachmentTapped_OffersOpenAndSave_SaveWritesItToDownload_OpenStartsAViewerOnItsFile() => _app.OnMainThread(async () =>
        {
            var crashes = _app.Crashes.Count;
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            list.ItemTappedCommand.Execute(await MailAccount.MailAsync(list, _app.Subject));
            var (_, mail) = await _app.DetailAsync(_app.Subject);
            MailDetailItem Row() => mail.DetailItems.ToArray().FirstOrDefault(i => i.Model.Attachment?.FileName == "a.txt"); // made anew when it changes
            await AppStart.Until(() => Row() != null);
            // A tap fetches it; the user taps again when a fetch ended without it (the server busy).
            await AppStart.Until(() =>
            {
                if (!Row().Model.IsAttachmentReceived() && !Row().Model.AttachmentLoading.Value) Row().SelectAttachmentCommand.Execute();
                return Row().Model.IsAttachmentReceived();
            });

            var toasts = Android.Widget.Toast.Shown.Count;
            Row().SelectAttachmentCommand.Execute();
            await AppStart.TapRow(AppResources.SaveAttachment);

            await AppStart.Until(() => Android.Widget.Toast.Shown.Skip(toasts).Contains(AppResources.SaveAttachmentSuccess));
            Assert.Equal("content of a.txt", File.ReadAllText(Path.Combine(_app.Data, "sdcard", "Download", "a.txt")));

            Row().SelectAttachmentCommand.Execute();
            await AppStart.TapRow(AppResources.OpenAttachment);

            Android.Content.Intent view = null;
            await AppStart.Until(() => (view = Android.App.Instrumentation.SentIntents.LastOrDefault(i => i.Action == Android.Content.Intent.ActionView && i.Data?.Authority == "com.drarinix.android.aumail.fileProvider")) != null);
            using (var content = new StreamReader(Android.App.Application.Context.ContentResolver.OpenInputStream(view.Data)))
                Assert.Equal("content of a.txt", content.ReadToEnd());
            Assert.Equal(crashes, _app.Crashes.Count); // no viewer on this phone: the code's own notice, not a crash
        });

        [Fact]
        public Task SwipingThroughMails_OneAtATime_ShowsEachNextMail_AndEachShownIsSeenOnTheServer() => _app.OnMainThread(async () =>
        {
            var crashes = _app.Crashes.Count;
            var subjects = Enumerable.Range(1, 6).Select(i => MailServer.Unique("swipe" + i)).ToList();
            string Body(string subject) => "body of swipe" + (subjects.IndexOf(subject) + 1); // no digits of the unique part: a long run of them becomes a tel: link
            foreach (var subject in subjects) await MailServer.DeliverAsync(subject, Body(subject));
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            foreach (var subject in subjects) await MailAccount.MailAsync(list, subject);
            var order = list.MailItems.ToArray().Select(m => m.Subject).ToList(); // the swipes go through the list's order
            var (first, last) = (order.FindIndex(subjects.Contains), order.FindLastIndex(subjects.Contains));
            list.ItemTappedCommand.Execute(await MailAccount.MailAsync(list, order[first]));
            await _app.DetailAsync(order[first]);
            var pager = _app.Pager();

            var shown = first;
            foreach (var next in Enumerable.Range(first + 1, last - first).Concat(Enumerable.Range(first, last - first).Reverse()))
            {
                var step = next - shown;
                await AppStart.Until(() => pager.CurrentItem + step >= 0 && pager.CurrentItem + step < pager.Adapter.Count); // the page to swipe to is there
                MailAccount.Swipe(pager, step);
                (string Subject, string Body) Shown() => (MailAccount.ShownPage(pager)?.Children.OfType<MailDetailHeaderView>().Single().Subject,
                    MailAccount.ShownPage(pager)?.Children.OfType<MessageBodyWebView>().Single().MessageSource?.Data);
                await AppStart.Until(() => Shown().Subject == order[next] && (!subjects.Contains(order[next]) || Shown().Body?.Contains(Body(order[next])) == true),
                    () => $"shown {Shown()}, expected {order[next]}");
                shown = next;
            }
            foreach (var subject in subjects)
                await AppStart.Until(() => MailServer.Has("INBOX", subject, SearchQuery.Seen));
            Assert.Equal(crashes, _app.Crashes.Count);
        });

        [Fact]
        public Task ANewStart_SendsTheLauncherBadge_WithTheInboxUnreadCount() => _app.OnMainThread(async () =>
        {
            var sent = Com.Sonymobile.Home.Resourceprovider.BadgeProvider.Sent.Count;

            await _app.StartAsync();
            await _app.AgreeAndGrantAsync();

            var main = await _app.Shown<MainPage, MainPageViewModel>(); // the start chain's end sends the badge
            var inbox = await MailAccount.InboxAsync(main);
            await AppStart.Until(() => Com.Sonymobile.Home.Resourceprovider.BadgeProvider.Sent.Count > sent);
            var badge = Com.Sonymobile.Home.Resourceprovider.BadgeProvider.Sent.Last();
            await AppStart.Until(() => inbox.Model.UnreadCount.Value == badge.Count, () => $"badge {badge.Count}, inbox {inbox.Model.UnreadCount.Value}");
            Assert.True(badge.Count > 0);
            await AppStart.Until(() => !main.IsRefreshing.Value); // the sync of its appearing
        });

        [Fact]
        public Task FolderSpecificNotification_OpensThePhonesChannelSettings_AndTheUserComesBackToTheFolderPage() => _app.OnMainThread(async () =>
        {
            var crashes = _app.Crashes.Count;
            await _app.MainPageAsync();
            var account = (await new BelriVo.Core.AccountManager().GetAllAccountAsync()).Single();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/MailFolderListPage", new Prism.Navigation.NavigationParameters().SetAccount(account));
            var folders = await _app.Shown<MailFolderListPage, MailFolderListPageViewModel>();
            FolderItem own = null;
            await AppStart.Until(() => (own = folders.FolderGroups.ToArray().SelectMany(g => g.ToArray()).FirstOrDefault(f => f.FolderName == MailAccount.OwnFolder)) != null);
            folders.EditFolderCommand.Execute(own);
            var settings = await _app.Shown<MailFolderSettingsPage, MailFolderSettingsPageViewModel>();
            await AppStart.Until(() => settings.Items.OfType<FolderSettingsHeaderItem>().Any(i => i.Type == FolderSettingsItemType.Notification));

            var sent = Android.App.Instrumentation.SentIntents.Count;
            settings.Items.OfType<FolderSettingsHeaderItem>().First(i => i.Type == FolderSettingsItemType.Notification).EditCommand.Execute();
            await AppStart.TapRow(AppResources.FolderNotificationSettingsFolderSpecific);
            await AppStart.TapAlert(DRARINIX.Resources.DrarinixResources.FolderNotificationRegisterOperationExplanation);

            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Skip(sent).Any(i => i.Action == Android.Provider.Settings.ActionChannelNotificationSettings
                && i.GetStringExtra(Android.Provider.Settings.ExtraChannelId) != null));
            await Task.Delay(500); // what the screen's start posted to the main thread has run
            Assert.Same(settings, _app.Page.BindingContext);
            Assert.Equal(crashes, _app.Crashes.Count);
        });

        [Fact]
        public Task AMailsScrollContainer_MeasuredWithItsHeaderInAndItsBodyNotYet_IsMeasuredEmpty() => _app.OnMainThread(() =>
        {
            var container = new SynchronizedScrollContainer();
            var header = new MailDetailHeaderView();
            SynchronizedScrollContainer.SetViewType(header, SynchronizedScrollContainer.ViewType.Header);
            container.Children.Add(header);

            var size = container.Measure(double.PositiveInfinity, double.PositiveInfinity).Request;

            Assert.Equal(new Xamarin.Forms.Size(0, 0), size); // only the body gives it a size
            return Task.CompletedTask;
        });
    }

    /// <summary>Job: a new user on a phone that optimizes the app's battery use is asked to exempt it, and the start goes on.</summary>
    public class FirstStartReadingTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public FirstStartReadingTests(AppStart app) { _app = app; }

        [Fact]
        public Task IgnoreBatteryOptimizationsPage_AfterTheSystemScreen_MovesOn() => _app.OnMainThread(async () =>
        {
            Environment.SetEnvironmentVariable("DRARINIX_BATTERY", "optimized");
            try
            {
                await _app.AgreeAndGrantAsync();
                await _app.Shown<IgnoreBatteryOptimizationsPage, IgnoreBatteryOptimizationsPageViewModel>();

                await AppStart.TapAlert(AppResources.IgnoringBatteryOptimizationsPromptMessage, Android.Content.DialogInterface.ButtonNegative);

                await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>();
                Assert.Contains(Android.App.Instrumentation.SentIntents, i => i.Action == Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                Assert.Empty(_app.Crashes);
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_BATTERY", null); }
        });
    }
}
