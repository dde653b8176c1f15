using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Debug.ViewModels;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.Resources;
using DRARINIX.ViewModels;
using DRARINIX.Views;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Job: the first start; a user who denies the permissions closes the app.</summary>
    public class FirstStartTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public FirstStartTests(AppStart app) { _app = app; }

        [Fact]
        public Task DenyingThePermissions_ClosesTheApp() => _app.OnMainThread(async () =>
        {
            Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", "deny");
            try
            {
                await _app.AgreeAndGrantAsync(); // the system dialog denies; the app explains again
                await AppStart.TapAlert(DrarinixResources.PermissionRequestMessageForNext, Android.Content.DialogInterface.ButtonNegative);

                await AppStart.Until(() => ((Android.App.ActivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ActivityService)).AppTasks.Count == 0);
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", null); }
        });
    }

    /// <summary>Job: the first start, where the permissions denied twice are allowed in the app's settings.</summary>
    public class AppSettingsTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public AppSettingsTests(AppStart app) { _app = app; }

        [Fact]
        public Task DeniedTwice_SettingsOpensTheAppsDetails_AndBackFromThemTheAppAsksAgain() => _app.OnMainThread(async () =>
        {
            Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", "deny");
            try
            {
                await _app.AgreeAndGrantAsync(); // the system dialog denies; the app explains again
                await AppStart.TapAlert(DrarinixResources.PermissionRequestMessageForNext); // denied twice: not asked again

                await AppStart.TapAlert(DrarinixResources.PermissionRequestMessageForSetting);

                var context = Android.App.Application.Context;
                await AppStart.Until(() => Android.App.Instrumentation.SentIntents.Any(i => i.Action == "android.settings.APPLICATION_DETAILS_SETTINGS" && i.DataString == "package:" + context.PackageName));
                // The user backs out of the settings: the app asks again, and Deny closes it.
                await AppStart.TapAlert(DrarinixResources.PermissionRequestMessageForSetting, Android.Content.DialogInterface.ButtonNegative);
                await AppStart.Until(() => ((Android.App.ActivityManager)context.GetSystemService(Android.Content.Context.ActivityService)).AppTasks.Count == 0);
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", null); }
        });
    }

    /// <summary>Job: a second start on the same data folder.</summary>
    public class SecondStartTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public SecondStartTests(AppStart app) { _app = app; }

        [Fact]
        public Task SecondStart_KeepsTheConsentAndThePermissions_AndComesUpWithoutACrash() => _app.OnMainThread(async () =>
        {
            await _app.AgreeAndGrantAsync();
            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>(); // no account yet

            await _app.StartAsync();

            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>();
            Assert.Empty(_app.Crashes);
        });

        [Fact]
        public Task Start_WithAStoredKeyOfTheWrongLength_StoresANewKey() => _app.OnMainThread(async () =>
        {
            // The key store holds a 3-byte key where 64 bytes belong; a new process has no key cached.
            var store = Xamarin.Auth.AccountStore.Create();
            var entry = store.FindAccountsForService("BelriVoAccountEncryptionKeyProvider").FirstOrDefault() ?? new Xamarin.Auth.Account();
            entry.Properties["ENCRYPTION_KEY"] = "AAAA";
            store.Save(entry, "BelriVoAccountEncryptionKeyProvider");
            var provider = BelriVo.Core.Common.Encryption.EncryptionKeyProvider.Instance;
            typeof(BelriVo.Core.Common.Encryption.EncryptionKeyProvider).GetField("_encryptionKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(provider, null);

            var key = provider.GetEncryptionKey();

            Assert.Equal(64, key.Length);
            Assert.Equal(Convert.ToBase64String(key), store.FindAccountsForService("BelriVoAccountEncryptionKeyProvider").Single().Properties["ENCRYPTION_KEY"]);
        });
    }

    /// <summary>Job: the start's check of the phone's SIM against the one the setup saved.</summary>
    public class SimCheckTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public SimCheckTests(AppStart app) { _app = app; }

        [Fact]
        public Task SameNumberSavedWithoutSubscriberId_IsReady_AndAChangedNumber_StaysChangedOnTheNextCheck() => _app.OnMainThread(async () =>
        {
            await _app.AgreeAndGrantAsync();
            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>(); // the permissions granted
            var store = new CommonDataStore();
            var fragments = _app.Activity.FragmentManager;
            await store.UpdateDeviceInformationAsync(new DeviceInformationContainerBuilder().Line1Number("09012345678").Build()); // the SIM's number

            Assert.Equal("/NavigationPage/DrarinixAccountSettingPage", (await new DRARINIX.Common.Droid.Utility.DeviceUtil(_app.Activity).CheckSimStateAsync(fragments))?.PagePath);

            await store.UpdateDeviceInformationAsync(new DeviceInformationContainerBuilder().Line1Number("09087654321").SubscriberId("440101234567890").Build());
            var deviceUtil = new DRARINIX.Common.Droid.Utility.DeviceUtil(_app.Activity);
            Assert.Null(await deviceUtil.CheckSimStateAsync(fragments)); // the app-close dialog, no setup
            Assert.Null(await deviceUtil.CheckSimStateAsync(fragments));
        });

        [Fact]
        public Task PhoneStateDenied_SmsAllowed_IsReportedAsDenied_ToTheBackgroundCheck() => _app.OnMainThread(async () =>
        {
            // As the phone's settings leave them when the user turns the phone permission off and keeps SMS on.
            var answers = System.IO.Path.Combine(_app.Data, "runtime-permissions.txt");
            var before = System.IO.File.Exists(answers) ? System.IO.File.ReadAllText(answers) : null;
            System.IO.File.WriteAllText(answers, "android.permission.READ_SMS granted\n");
            try
            {
                Assert.Equal(DRARINIX.Common.Droid.Utility.DrarinixSimState.DENIED_PERMISSION,
                    await new DRARINIX.Common.Droid.Utility.DeviceUtil(_app.Activity).GetSimStateForBackgroundServiceAsync());
            }
            finally
            {
                if (before == null) System.IO.File.Delete(answers); else System.IO.File.WriteAllText(answers, before);
            }
        });
    }

    /// <summary>Job: a secondary IMAP account deleted from the settings (settings, account settings, the account, delete).</summary>
    public class AccountDeletionTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public AccountDeletionTests(AppStart app) { _app = app; }

        [Fact]
        public Task SecondaryAccount_DeletedFromItsSettings_LeavesTheStore_AndThePageCloses() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var second = MailServer.Unique("second").Replace(" ", "") + "@drarinix.test";
            await MailServer.CreateImapAccountAsync(_app, address: second); // a second account on the form
            Assert.Equal(2, (await new AccountManager().GetAllAccountAsync()).Count);

            await _app.App.Navigation.NavigateAsync("/NavigationPage/MailSettingsPage");
            var settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            await AppStart.Until(() => settings.SettingGroups.SelectMany(g => g).Any(i => i.Title == AppResources.AccountSetting));
            settings.ExecuteItemCommand.Execute(settings.SettingGroups.SelectMany(g => g).First(i => i.Title == AppResources.AccountSetting));
            var accounts = await _app.Shown<AccountSettingsPage, AccountSettingsPageViewModel>();
            await AppStart.Until(() => accounts.SettingGroups.SelectMany(g => g).Any(i => i.Title == second));
            accounts.ExecuteItemCommand.Execute(accounts.SettingGroups.SelectMany(g => g).First(i => i.Title == second));
            var details = await _app.Shown<AccountDetailsPage, AccountDetailsPageViewModel>();
            await AppStart.Until(() => details.AccountAddress.Value == second && details.IsEnableDeleteAccount.Value);

            details.DeleteAccountCommand.Execute(null);
            await AppStart.TapAlert(AppResources.AccountDeleteConfirmAlertMessage);

            await _app.Shown<AccountSettingsPage, AccountSettingsPageViewModel>();
            Assert.DoesNotContain(await new AccountManager().GetAllAccountAsync(), a => a.MailAddress == second);
        });
    }

    /// <summary>Jobs of the Debug build (the configuration `dotnet test` builds): the debug menu and its pages; the daily update-message
    /// worker, started from the debug menu's page for it.</summary>
    public class DebugMenuTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public DebugMenuTests(AppStart app) { _app = app; }

        private async Task<DebugBaseMenuPageViewModel> TapAsync(DebugBaseMenuPageViewModel menu, string title)
        {
            await AppStart.Until(() => menu.Items.Any(i => i.Title == title), () => "items: " + string.Join(", ", menu.Items.Select(i => i.Title)));
            var page = _app.Page;
            menu.ExecuteItemCommand.Execute(menu.Items.First(i => i.Title == title));
            await AppStart.Until(() => _app.Page != page, () => "page shown: " + _app.Page?.GetType().Name);
            return _app.Page.BindingContext as DebugBaseMenuPageViewModel;
        }

        [Fact]
        public Task DebugMenu_FromTheSideMenusLastItem_AndEachOfItsPages_ShowTheirItems() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var (group, row) = await _app.TapMenuAsync(BelriVo.Core.UI.Models.DrawerItemProvider.DebugSettingsId); // the side menu's mail group's last item
            Assert.Equal((DrarinixResources.EmailMenu, group.Count - 1), (group.Title, row));
            var menu = await _app.Shown<BelriVo.Core.UI.Debug.Views.DebugMenuPage, DebugMenuPageViewModel>();
            await AppStart.Until(() => menu.Items.Count == 5);

            foreach (var title in menu.Items.Select(i => i.Title).ToList())
            {
                var page = await TapAsync(menu, title);
                await AppStart.Until(() => page.Items.Count > 0, () => title + " is empty");
                await _app.Page.Navigation.PopAsync();
                await _app.Shown<BelriVo.Core.UI.Debug.Views.DebugMenuPage, DebugMenuPageViewModel>();
            }
        });

        [Fact]
        public Task UpdateMessageWorker_Started_PostsItsNotice_AndItsDailySyncBringsNewMail() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DebugMenuPage");
            var other = await TapAsync(await _app.Shown<BelriVo.Core.UI.Debug.Views.DebugMenuPage, DebugMenuPageViewModel>(), "Other Operations");
            await TapAsync(other, "Start Update Message Worker");
            var starter = await _app.Shown<DRARINIX.Debug.Views.DebugUpdateMessageWorkerPage, DRARINIX.Debug.ViewModels.DebugUpdateMessageWorkerPageViewModel>();
            starter.DelaySeconds.Value = "0";
            var subject = MailServer.Unique("daily"); // mail that comes while the main page is not shown
            await MailServer.DeliverAsync(subject, "body");

            starter.StartWorkerCommand.Execute();

            await AppStart.Until(() => Android.App.NotificationManager.Posted.Values.Any(n => n.ContentTitle == DrarinixResources.UpdateMessageNotification));
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            var store = new CommonDataStore();
            await AppStart.Until(() => Task.Run(async () =>
            {
                var inbox = (await store.GetFolderListAsync(account)).FirstOrDefault(f => f.FolderType == FolderType.Inbox);
                return inbox != null && (await store.GetMessageRx(account, inbox.FolderId, 1000).ToList()).Any(m => m.Subject == subject);
            }));
        });
    }

    /// <summary>Job: the dialogs of the Android parts read their Android strings as text, not names.</summary>
    public class AndroidStringsTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public AndroidStringsTests(AppStart app) { _app = app; }

        [Fact]
        public Task BackupCancelDialog_OpenedFromItsNotice_WithTheAppClosed_AsksInWords() => _app.OnMainThread(async () =>
        {
            var context = Android.App.Application.Context;
            AppStart.CloseApp(); // the user has closed the app
            var intent = new Android.Content.Intent().SetComponent(new Android.Content.ComponentName(context.PackageName, // as the progress notice opens it
                DRARINIX.Common.Droid.GooglePlayBackupRestoreCancelDialogActivity.ACTIVITY_CLASS_NAME)).PutExtra("type", "export");

            context.StartActivity(intent.AddFlags(Android.Content.ActivityFlags.NewTask));

            Android.App.AlertDialog dialog = null;
            await AppStart.Until(() => (dialog = Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>()
                .FirstOrDefault(d => d.Context is DRARINIX.Common.Droid.GooglePlayBackupRestoreCancelDialogActivity)) != null,
                () => "paused: " + string.Join(", ", BelriVo.Core.Droid.BelriVoCoreApplication.Instance.GetPausedActivities().Select(a => a.GetType().Name)));
            Assert.Matches(@"\w+ \w+", dialog.MessageText); // words, not a resource name
            dialog.GetButton(Android.Content.DialogInterface.ButtonNegative).PerformClick();
        });
    }
}
