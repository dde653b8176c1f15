using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using BelriVo.Core;
using BelriVo.Core.UI.Extensions;
using Prism.Navigation;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.Resources;
using DRARINIX.ViewModels;
using DRARINIX.Views;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Backup and restore beyond the SD card (SettingsTests): Google Drive, the carrier's backup app, progress and cancel.</summary>
    public class BackupTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public BackupTests(AppStart app) { _app = app; }

        /// <summary>From the main page, the backup page with Google Drive chosen, signed in with the phone's Google account.</summary>
        private async Task<DrarinixBackupPageViewModel> GoogleDriveBackupAsync()
        {
            Environment.SetEnvironmentVariable("DRARINIX_GOOGLE_ACCOUNT", "user@gmail.test");
            await _app.MainPageAsync();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage");
            var backup = await _app.Shown<DrarinixBackupPage, DrarinixBackupPageViewModel>();
            await ChooseGoogleDriveAsync(backup);
            return backup;
        }

        /// <summary>The user's choice of Google Drive on the backup or restore page: the usage data question first (on the first
        /// visit), then Google's sign-in in the browser, back on the page with its button enabled.</summary>
        private async Task ChooseGoogleDriveAsync(dynamic page)
        {
            page.SelectedIndex.Value = 1;
            page.RadioButtonClicked2.Execute();
            if (await new BelriVo.Core.Utility.AgreementVersionCodeManager().GetAnalyticsConsentStatusAsync() != BelriVo.Core.Utility.AgreementVersionCodeManager.AnalyticsConsentStatus.NoConsent)
            {
                var signIn = await _app.Shown<GoogleDriveAuthenticationPage, GoogleDriveAuthenticationPageViewModel>();
                await AppStart.Until(() => signIn.IsVisibleAnalyticsInfo.Value);
                signIn.GoToAnalyticsPageCommand.Execute();
                (await _app.Shown<AnalyticsPage, AnalyticsPageViewModel>()).AgreeCommand.Execute(null);
            }
            Func<bool> ready = () => _app.Page.BindingContext == page && page.IsEnabled.Value;
            await AppStart.Until(ready, () => "page shown: " + _app.Page?.GetType().Name);
        }

        private static async Task<int?> RemovePeriodDaysAsync() => (await new AccountManager().GetAllAccountAsync()).Single().RemovePeriodDays;

        /// <summary>The user changes a setting: "delete mail older than", in the account's details.</summary>
        private async Task ChangeRemovePeriodAsync(int? before)
        {
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/AccountDetailsPage", new NavigationParameters().SetAccountDetailsPageModel(account));
            var details = await _app.Shown<AccountDetailsPage, AccountDetailsPageViewModel>();
            SettingItemViewModel period = null;
            await AppStart.Until(() => (period = details.Items.FirstOrDefault(i => i.Title == DrarinixResources.RemoveMailPeriodDaysSetting)) != null);
            details.ExecuteItemCommand.Execute(period);
            await AppStart.TapRow(before == 90 ? DrarinixResources.RemoveMailPeriodDaysSettingIsSixMonths : DrarinixResources.RemoveMailPeriodDaysSettingIsThreeMonths);
            await AppStart.Until(async () => await RemovePeriodDaysAsync() != before);
        }

        [Fact]
        public Task GoogleDrive_BackupThenRestore_OnWifiWithoutASim_AsksNothing_AndBringsTheSettingBack() => _app.OnMainThread(async () =>
        {
            var backup = await GoogleDriveBackupAsync();
            var sim = Environment.GetEnvironmentVariable("DRARINIX_SIM");
            Environment.SetEnvironmentVariable("DRARINIX_SIM", null); // the SIM taken out: Wi-Fi alone, no mobile network
            try
            {
                var shown = Android.App.Dialog.Shown;
                var before = await RemovePeriodDaysAsync();
                backup.ExecuteCommand.Execute();
                await AppStart.TapAlert(DrarinixResources.BackupComplete, DialogInterface.ButtonNegative);
                var drive = Path.Combine(_app.Data, ".config", "GoogleDrive");
                Assert.Contains(Directory.EnumerateFiles(drive), f => !f.EndsWith(".json") && new FileInfo(f).Length > 0); // the backup beside the folders' records

                await ChangeRemovePeriodAsync(before);

                await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixRestorePage");
                var restore = await _app.Shown<DrarinixRestorePage, DrarinixRestorePageViewModel>();
                await ChooseGoogleDriveAsync(restore);
                restore.ExecuteCommand.Execute();
                await AppStart.TapAlert(DrarinixResources.RestoreCompleteTitle, DialogInterface.ButtonNegative);
                Assert.Equal(before, await RemovePeriodDaysAsync());
                Assert.DoesNotContain(Android.App.Dialog.Shown.Except(shown).OfType<Android.App.AlertDialog>(), d => d.TitleText == DrarinixResources.ConfirmToUseMobileNetwork);
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_SIM", sim); }
            await _app.MainPageAsync(); // a new start
            Assert.DoesNotContain(Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>(), d => d.MessageText == DrarinixResources.DataMigrationCannotLaunch);
        });

        [Fact]
        public Task CarriersBackupApp_ExportThenImport_WritesItsZipAndRestoresTheSetting() => _app.OnMainThread(async () =>
        {
            const string carrier = "com.carrier.backup"; // installed beside the program, signed as it is
            Environment.SetEnvironmentVariable("DRARINIX_BACKUP_APP", carrier);
            await _app.MainPageAsync();
            var before = await RemovePeriodDaysAsync();
            // The backup app's folders: outside the data folder, which is the program's FilesDir (where the program takes no request to write).
            var folder = Path.Combine(Path.GetTempPath(), "drarinix-carrier-" + Guid.NewGuid().ToString("N"), "ausdbackupTemporary");
            Intent Request(string action) => new Intent("com.drarinix.android.aumail." + action)
                .SetComponent(new ComponentName(Android.App.Application.Context.PackageName, "com.drarinix.android.elralio.Backup"))
                .PutExtra("calling_package", carrier).PutExtra("calling_class", carrier + ".ResultReceiver");
            Intent Result(string action) => Android.App.Instrumentation.SentIntents.LastOrDefault(i => i.Action?.EndsWith("." + action) == true && i.Component?.ClassName == carrier + ".ResultReceiver");

            Android.App.Application.Context.SendBroadcast(Request("export_request").PutExtra("path", Path.Combine(folder, ".exportEmail")).PutExtra("fileName", "mail.zip"));
            await AppStart.Until(() => Result("export_result") != null);
            var zip = Path.Combine(folder, ".exportEmail", Result("export_result").GetStringExtra("fileName"));
            Assert.True(File.Exists(zip) && new FileInfo(zip).Length > 0, Result("export_result").GetStringExtra("wording"));
            Directory.CreateDirectory(Path.Combine(folder, ".importEmail")); // where the app puts it back for a restore
            File.Copy(zip, Path.Combine(folder, ".importEmail", "mail.zip"));

            await _app.MainPageAsync(); // the app closed while its data was moved: the user starts it again
            await ChangeRemovePeriodAsync(before);
            Android.App.Application.Context.SendBroadcast(Request("import_request").PutExtra("format", "zip")
                .PutExtra("path", new Java.Util.ArrayList { Path.Combine(folder, ".importEmail", "mail.zip") }));
            await AppStart.Until(() => Result("import_result") != null);
            Assert.Equal(before, await RemovePeriodDaysAsync());
            try { Directory.Delete(Path.GetDirectoryName(folder), true); } catch (IOException) { } // the app may still be clearing its import
        });

        [Fact]
        public Task GoogleDrive_OnMobileData_AsksFirst_AndCancelStopsTheBackup() => _app.OnMainThread(async () =>
        {
            var backup = await GoogleDriveBackupAsync();
            var shown = Android.App.Dialog.Shown;
            Environment.SetEnvironmentVariable("DRARINIX_NETWORK", "mobile"); // the SIM's mobile data, no Wi-Fi
            try
            {
                backup.ExecuteCommand.Execute();
                Android.App.AlertDialog question = null;
                await AppStart.Until(() => (question = Android.App.Dialog.Shown.Except(shown).OfType<Android.App.AlertDialog>().FirstOrDefault(d => d.TitleText == DrarinixResources.ConfirmToUseMobileNetwork)) != null);
                question.GetButton(DialogInterface.ButtonNegative).PerformClick(); // Cancel
                await Task.Delay(1000);
                Assert.Empty(Android.App.Dialog.Shown.Except(shown)); // no backup started: neither its progress nor its result shown
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_NETWORK", null); }
        });

        [Fact]
        public Task Backup_ShowsItsProgress_AndCancelStopsIt() => _app.OnMainThread(async () =>
        {
            var backup = await GoogleDriveBackupAsync();
            var drive = Path.Combine(_app.Data, ".config", "GoogleDrive");
            var before = Directory.Exists(drive) ? Directory.GetFiles(drive).Length : 0;

            backup.ExecuteCommand.Execute();
            // The user taps Cancel as soon as the dialog shows: the main thread looks after each thing it runs.
            Android.App.ProgressDialog progress;
            var until = DateTime.Now + AppStart.Timeout;
            while ((progress = Android.App.Dialog.Shown.OfType<Android.App.ProgressDialog>().LastOrDefault(d => d.IsShowing)) == null && DateTime.Now < until)
                await Task.Yield();
            Assert.Equal(DrarinixResources.BackupExecutingTitle, progress.TitleText);
            progress.Cancel(); // the user backs out of it

            await AppStart.TapAlert(DrarinixResources.BackupFailCancelled, DialogInterface.ButtonNegative);
            Assert.Equal(before, Directory.Exists(drive) ? Directory.GetFiles(drive).Length : 0);
        });
    }
}
