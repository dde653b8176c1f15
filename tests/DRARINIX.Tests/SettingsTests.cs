using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.Resources;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Jobs on the pages reached from the main page and the side menu: folders, settings kept across a start,
    /// the side menu's pages, backup.</summary>
    public class SettingsTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public SettingsTests(AppStart app) { _app = app; }

        /// <summary>From the main page, the user's tap on the side menu's row with this id.</summary>
        private async Task TapMenuAsync(string id)
        {
            await _app.MainPageAsync();
            await _app.TapMenuAsync(id);
        }

        private static async Task<SettingItemViewModel> ItemAsync(MailSettingsPageViewModel settings, string title)
        {
            SettingItemViewModel item = null;
            await AppStart.Until(() => (item = settings.SettingGroups.SelectMany(g => g).FirstOrDefault(i => i.Title == title)) != null);
            return item;
        }

        [Fact]
        public Task CreateFolder_NamedInTheDialog_IsMadeOnTheServer() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/MailFolderListPage", new NavigationParameters().SetAccount(account));
            var folders = await _app.Shown<MailFolderListPage, MailFolderListPageViewModel>();
            var name = MailServer.Unique("F").Replace(" ", ""); // 16 bytes at most

            _ = folders.CreateFolderCommand.ExecuteAsync();
            await AppStart.TapAlert(AppResources.CreateFolder, typed: name);

            await AppStart.Until(() => MailServer.HasFolder(name));
        });

        [Fact]
        public Task SignatureAndExternalImagesOff_AreKeptAcrossANewStart() => _app.OnMainThread(async () =>
        {
            await TapMenuAsync("Setting");
            var settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            var images = await ItemAsync(settings, AppResources.LoadExternalImageSetting);
            if (images.SwitchStatus.Value) settings.ExecuteItemCommand.Execute(images); // the user turns it off
            await _app.App.Navigation.NavigateAsync("/NavigationPage/SignatureSettingsPage");
            var signature = await _app.Shown<SignatureSettingsPage, SignatureSettingsPageViewModel>();
            await AppStart.Until(() => signature.SettingGroups.FirstOrDefault()?.Any(i => i.Title == AppResources.SetSignature) == true);
            signature.ExecuteItemCommand.Execute(signature.SettingGroups[0].Single(i => i.Title == AppResources.SetSignature));
            await AppStart.TapAlert(AppResources.SetSignature, typed: "Best regards");
            // The user starts the app again once both are kept (a save waits its turn behind the sync's writes to the store).
            await AppStart.Until(async () => await new BelriVo.Core.DataStore.CommonDataStore().GetSettingsDataAsync() is var kept
                && !kept.IsLoadExternalImage && kept.SignatureText == "Best regards");

            await TapMenuAsync("Setting"); // a new start
            settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            Assert.False((await ItemAsync(settings, AppResources.LoadExternalImageSetting)).SwitchStatus.Value);
            await _app.App.Navigation.NavigateAsync("/NavigationPage/SignatureSettingsPage");
            signature = await _app.Shown<SignatureSettingsPage, SignatureSettingsPageViewModel>();
            await AppStart.Until(() => signature.SettingGroups.FirstOrDefault()?.Any(i => i.DetailText.Value == "Best regards") == true);
        });

        [Fact]
        public Task UsageDataConsent_AgreedAtTheFirstStart_ShowsAgreed_AndChangedFromTheSettings_ReturnsToTheSettings() => _app.OnMainThread(async () =>
        {
            await TapMenuAsync("Setting");
            var settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            var agreed = await ItemAsync(settings, DrarinixResources.AnalyticsPageSettingTitle);
            Assert.Equal(DrarinixResources.AnalyticsAgree, agreed.DetailText.Value); // the ad-ID and the usage consent both agreed
            settings.ExecuteItemCommand.Execute(agreed);

            (await _app.Shown<AnalyticsPage, AnalyticsPageViewModel>()).DisagreeCommand.Execute(null);

            settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            var consent = await ItemAsync(settings, DrarinixResources.AnalyticsPageSettingTitle);
            await AppStart.Until(() => consent.DetailText.Value == DrarinixResources.AnalyticsDisAgree);
        });

        [Fact]
        public Task PerSenderNotification_Registered_IsKeptAcrossANewStart() => _app.OnMainThread(async () =>
        {
            async Task<DRARINIX.ViewModels.DrarinixIndividualNotificationSettingPageViewModel> PerSenderPageAsync()
            {
                await TapMenuAsync("Setting");
                var settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
                settings.ExecuteItemCommand.Execute(await ItemAsync(settings, DrarinixResources.IndividualNotificationSetting));
                return await _app.Shown<DRARINIX.Views.DrarinixIndividualNotificationSettingPage, DRARINIX.ViewModels.DrarinixIndividualNotificationSettingPageViewModel>();
            }
            (await PerSenderPageAsync()).AddItemCommand.Execute();
            var register = await _app.Shown<DRARINIX.Views.DrarinixIndividualNotificationRegisterPage, DRARINIX.ViewModels.DrarinixIndividualNotificationRegisterPageViewModel>();
            register.EntryAddress.Value = "friend@drarinix.test";

            _ = register.RegisterAddressCommand.ExecuteAsync();
            await AppStart.TapAlert(DrarinixResources.IndividualNotificationRegisterOperationExplanation);
            // the system's settings of the sender's notification channel come up
            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == Android.Provider.Settings.ActionChannelNotificationSettings));

            var list = await PerSenderPageAsync(); // a new start
            await AppStart.Until(() => list.IndividualItems.Any(i => i.Address == "friend@drarinix.test"));
        });

        [Fact]
        public Task DeleteMailOlderThan_ChosenInTheAccountsSheet_StoresNinetyDays() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/AccountDetailsPage", new NavigationParameters().SetAccountDetailsPageModel(account));
            var details = await _app.Shown<AccountDetailsPage, AccountDetailsPageViewModel>();
            SettingItemViewModel period = null;
            await AppStart.Until(() => (period = details.Items.FirstOrDefault(i => i.Title == DrarinixResources.RemoveMailPeriodDaysSetting)) != null);

            details.ExecuteItemCommand.Execute(period);
            await AppStart.TapRow(DrarinixResources.RemoveMailPeriodDaysSettingIsThreeMonths);

            await AppStart.Until(async () => (await new AccountManager().GetAllAccountAsync()).Single().RemovePeriodDays == 90);
        });

        [Fact]
        public Task SideMenu_MailInformation_CopiesTheAddressToTheClipboard() => _app.OnMainThread(async () =>
        {
            await TapMenuAsync("EmailInfo");
            var information = await _app.Shown<DRARINIX.Views.MailInformationPage, DRARINIX.ViewModels.MailInformationPageViewModel>();
            await AppStart.Until(() => !string.IsNullOrEmpty(information.MailAddress.Value));

            information.CopyMailAddressToClipboardCommand.Execute();
            await AppStart.TapRow(AppResources.AddressActionCopy);

            var clipboard = (Android.Content.ClipboardManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ClipboardService);
            await AppStart.Until(() => clipboard.PrimaryClip?.GetItemAt(0).Text == information.MailAddress.Value);
        });

        [Fact]
        public Task SideMenu_OpenSourceLicenses_ListsTheLicences() => _app.OnMainThread(async () =>
        {
            await TapMenuAsync("OpenSourceLicense");

            var licences = await _app.Shown<OpenSourceLicensePage, OpenSourceLicensePageViewModel>();
            await AppStart.Until(() => licences.LicenseItems.Any());
        });

        [Fact]
        public Task BackupAndRestore_ThroughTheSdCard_AndANewStartIsNotBlocked() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var folder = Directory.CreateDirectory(Path.Combine(_app.Data, "storage", "0000-0000", "Backup")).FullName; // a folder on the SD card
            Environment.SetEnvironmentVariable("DRARINIX_PICK_DOCUMENT", "Backup"); // which the user picks
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage");
            var backup = await _app.Shown<DRARINIX.Views.DrarinixBackupPage, DRARINIX.ViewModels.DrarinixBackupPageViewModel>();

            backup.SelectedIndex.Value = 0; // the SD card: its permission page, then the system's folder picker
            backup.RadioButtonClicked1.Execute();
            (await _app.Shown<DRARINIX.Views.ExternalStorageBackupPage, DRARINIX.ViewModels.ExternalStorageBackupPageViewModel>()).ExecuteCommand.Execute();
            await AppStart.Until(() => _app.Page is DRARINIX.Views.DrarinixBackupPage && backup.IsEnabled.Value, () => "page shown: " + _app.Page?.GetType().Name);
            backup.ExecuteCommand.Execute();

            await AppStart.TapAlert(DrarinixResources.BackupComplete, Android.Content.DialogInterface.ButtonNegative);
            var file = Directory.EnumerateFiles(folder).Single(f => new FileInfo(f).Length > 0);

            Environment.SetEnvironmentVariable("DRARINIX_PICK_DOCUMENT", Path.GetRelativePath(Path.Combine(_app.Data, "storage", "0000-0000"), file)); // the backup the user picks
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixRestorePage");
            var restore = await _app.Shown<DRARINIX.Views.DrarinixRestorePage, DRARINIX.ViewModels.DrarinixRestorePageViewModel>();
            restore.SelectedIndex.Value = 0;
            restore.RadioButtonClicked1.Execute();
            (await _app.Shown<DRARINIX.Views.ExternalStorageRestorePage, DRARINIX.ViewModels.ExternalStorageRestorePageViewModel>()).ExecuteCommand.Execute();
            await AppStart.Until(() => _app.Page is DRARINIX.Views.DrarinixRestorePage && restore.IsEnabled.Value, () => "page shown: " + _app.Page?.GetType().Name);
            restore.ExecuteCommand.Execute();
            await AppStart.TapAlert(DrarinixResources.RestoreCompleteTitle, Android.Content.DialogInterface.ButtonNegative);
            await _app.MainPageAsync(); // a new start
            Assert.DoesNotContain(Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>(), d => d.MessageText == DrarinixResources.DataMigrationCannotLaunch);
        });
    }

    /// <summary>Jobs on the links in a mail's body: their menu (004 UriAction) calls a number, adds a number or an address to the contacts
    /// (or shows the contact an address is in), copies an address.</summary>
    public class MailLinkTests : IClassFixture<MailAccount>
    {
        private readonly MailAccount _app;
        public MailLinkTests(MailAccount app) { _app = app; }

        /// <summary>Mail with this body opened from the inbox, and the user's tap on its body's link of this scheme.</summary>
        private async Task TapLinkAsync(string body, string scheme)
        {
            var subject = MailServer.Unique("link");
            await MailServer.DeliverAsync(subject, body);
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            list.ItemTappedCommand.Execute(await MailAccount.MailAsync(list, subject));
            var (_, mail) = await _app.DetailAsync(subject);
            MessageBodyWebView view = null;
            var link = "";
            await AppStart.Until(() => (view = Bodies(MailAccount.ShownPage(_app.Pager())).FirstOrDefault(v => v.BindingContext == mail)) != null
                && (link = Regex.Match(view.MessageSource?.Data ?? "", "href=\"(" + scheme + ":[^\"]*)\"").Groups[1].Value) != "",
                () => "body shown: " + view?.MessageSource?.Data);
            view.OnLinkClicked(new Uri(link)); // as the body's web view hands on a tapped link
        }

        private static System.Collections.Generic.IEnumerable<MessageBodyWebView> Bodies(Element e) =>
            (e is MessageBodyWebView v ? new[] { v } : Enumerable.Empty<MessageBodyWebView>()).Concat(((IElementController)e).LogicalChildren.SelectMany(Bodies));

        [Fact]
        public Task APhoneNumberInTheBody_OffersTheCall_WhichOpensTheDialerWithIt() => _app.OnMainThread(async () =>
        {
            await TapLinkAsync("Call me at 03-1234-5678 today.", "tel");

            await AppStart.TapRow(AppResources.PhoneActionCall);

            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == Android.Content.Intent.ActionDial && i.DataString == "tel:03-1234-5678"));
        });

        [Fact]
        public Task APhoneNumberInTheBody_AddContact_OpensTheContactsEditorWithIt() => _app.OnMainThread(async () =>
        {
            await TapLinkAsync("Call me at 03-2345-6789 today.", "tel");

            await AppStart.TapRow(AppResources.AddressActionAddContact);

            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == Android.Content.Intent.ActionInsertOrEdit
                && i.GetStringExtra(Android.Provider.ContactsContract.Intents.Insert.Phone) == "03-2345-6789"));
        });

        [Fact]
        public Task AMailAddressInTheBody_AddContact_OpensTheContactsEditorWithIt_OrTheContactsAppOnItsContact() => _app.OnMainThread(async () =>
        {
            // The phone has a contact (contacts.tsv in the data folder) when the program starts.
            File.WriteAllText(Path.Combine(_app.Data, "contacts.tsv"), "Jiro Yamada\tjiro@drarinix.test\n");
            await _app.StartAsync();
            await _app.AgreeAndGrantAsync(); // the fixture's account was made without the first pages
            await TapLinkAsync("Write to taro@drarinix.test please.", "mailto");

            await AppStart.TapRow(AppResources.AddressActionAddContact);

            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == Android.Content.Intent.ActionInsertOrEdit
                && i.GetStringExtra(Android.Provider.ContactsContract.Intents.Insert.Email) == "taro@drarinix.test"));

            // An address already in the contacts: the contacts app shows its contact, and the user backs out of it to the app.
            await TapLinkAsync("Write to jiro@drarinix.test please.", "mailto");
            var (crashes, toasts) = (_app.Crashes.Count, Android.Widget.Toast.Shown.Count);
            await AppStart.TapRow(AppResources.AddressActionAddContact);

            await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == Android.Content.Intent.ActionView && i.DataString == "content://com.android.contacts/contacts/1"));
            var application = (BelriVo.Core.Droid.BelriVoCoreApplication)Android.App.Application.Context;
            Assert.DoesNotContain(_app.Activity, application.GetResumedActivities()); // the contacts app in front
            await AppStart.Until(() => application.GetResumedActivities().Contains(_app.Activity)); // the app again once the user backs out
            Assert.Equal(crashes, _app.Crashes.Count);
            Assert.DoesNotContain(Android.App.Application.Context.Resources.GetString(BelriVo.Core.Droid.Resource.String.notification_no_app_found), Android.Widget.Toast.Shown.Skip(toasts));
        });

        [Fact]
        public Task AMailAddressInTheBody_ItsMenuCopiesItToTheClipboard() => _app.OnMainThread(async () =>
        {
            await TapLinkAsync("Write to hanako@drarinix.test please.", "mailto");

            await AppStart.TapRow(AppResources.AddressActionCopy);

            var clipboard = (Android.Content.ClipboardManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ClipboardService);
            await AppStart.Until(() => clipboard.PrimaryClip?.GetItemAt(0).Text == "hanako@drarinix.test");
        });
    }
}
