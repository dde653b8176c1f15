using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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

        [Fact]
        public Task GoogleDrive_SignedInThroughTheBrowser_BacksUpIntoTheDrive() => _app.OnMainThread(async () =>
        {
            Environment.SetEnvironmentVariable("DRARINIX_GOOGLE_ACCOUNT", "user@gmail.test"); // the phone's Google account
            await _app.MainPageAsync();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage");
            var backup = await _app.Shown<DrarinixBackupPage, DrarinixBackupPageViewModel>();

            backup.SelectedIndex.Value = 1; // Google Drive: the usage data question first, then Google's sign-in in the browser
            backup.RadioButtonClicked2.Execute();
            var signIn = await _app.Shown<GoogleDriveAuthenticationPage, GoogleDriveAuthenticationPageViewModel>();
            await AppStart.Until(() => signIn.IsVisibleAnalyticsInfo.Value);
            signIn.GoToAnalyticsPageCommand.Execute();
            (await _app.Shown<AnalyticsPage, AnalyticsPageViewModel>()).DisagreeCommand.Execute(null);
            await AppStart.Until(() => _app.Page is DrarinixBackupPage && backup.IsEnabled.Value, () => "page shown: " + _app.Page?.GetType().Name);
            backup.ExecuteCommand.Execute();

            await AppStart.TapAlert(DrarinixResources.BackupComplete, Android.Content.DialogInterface.ButtonNegative);
            var drive = Path.Combine(_app.Data, ".config", "GoogleDrive");
            Assert.Contains(Directory.EnumerateFiles(drive), f => !f.EndsWith(".json") && new FileInfo(f).Length > 0); // the backup beside the folders' records
            await _app.MainPageAsync(); // a new start
            Assert.DoesNotContain(Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>(), d => d.MessageText == DrarinixResources.DataMigrationCannotLaunch);
        });
    }
}
