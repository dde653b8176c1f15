using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Jobs on the pages reached from the main page and the side menu: folders, settings kept across a start,
    /// the side menu's pages, backup and restore.</summary>
    public class SettingsTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public SettingsTests(AppStart app) { _app = app; }

        private async Task<MainPageViewModel> MainPageAsync()
        {
            if ((await new AccountManager().GetAllAccountAsync()).Count == 0)
                return await MailServer.CreateImapAccountAsync(_app);
            await _app.App.Navigation.NavigateAsync("/RootPage/NavigationPage/MainPage");
            return await _app.Shown<MainPage, MainPageViewModel>();
        }

        [Fact(Skip = "waits on issue 18")]
        public Task CreateFolder_NamedInTheDialog_IsMadeOnTheServer() => _app.OnMainThread(async () =>
        {
            await MainPageAsync();
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/MailFolderListPage", new NavigationParameters().SetAccount(account));
            var folders = await _app.Shown<MailFolderListPage, MailFolderListPageViewModel>();
            var name = MailServer.Unique("folder").Replace(' ', '-');

            _ = folders.CreateFolderCommand.ExecuteAsync();
            await AppStart.TapAlert(AppResources.CreateFolder, typed: name);

            await AppStart.Until(() => MailServer.HasFolder(name));
        });

        [Fact(Skip = "waits on issue 18")]
        public Task Signature_SetInTheEditor_IsKeptAcrossANewStart() => _app.OnMainThread(async () =>
        {
            await MainPageAsync();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/SignatureSettingsPage");
            var page = await _app.Shown<SignatureSettingsPage, SignatureSettingsPageViewModel>();
            await AppStart.Until(() => page.SettingGroups.FirstOrDefault()?.Any(i => i.Title == AppResources.SetSignature) == true);

            page.ExecuteItemCommand.Execute(page.SettingGroups[0].Single(i => i.Title == AppResources.SetSignature));
            await AppStart.TapAlert(AppResources.SetSignature, typed: "Best regards");
            _app.Start();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/SignatureSettingsPage");
            page = await _app.Shown<SignatureSettingsPage, SignatureSettingsPageViewModel>();

            await AppStart.Until(() => page.SettingGroups.FirstOrDefault()?.Any(i => i.DetailText.Value == "Best regards") == true);
        });

        [Fact(Skip = "waits on issue 14")]
        public Task SideMenu_OpenSourceLicenses_ListsTheLicences() => _app.OnMainThread(async () =>
        {
            await MainPageAsync();
            var drawer = ((MasterDetailPage)_app.App.MainPage).Master;
            var menu = drawer.LogicalChildren.OfType<Layout>().SelectMany(l => l.Children).OfType<ListView>().Single();
            var groups = ((DrawerPageViewModel)drawer.BindingContext).DrawerItems;
            var group = groups.Select((g, i) => (g, i)).First(x => x.g.Any(d => d.Id.Value == "OpenSourceLicense"));

            menu.NotifyRowTapped(group.i, group.g.ToList().FindIndex(d => d.Id.Value == "OpenSourceLicense"), null); // the user's tap

            var licences = await _app.Shown<OpenSourceLicensePage, OpenSourceLicensePageViewModel>();
            await AppStart.Until(() => licences.LicenseItems.Any());
        });

        [Fact(Skip = "waits on issue 20")]
        public Task Backup_ToGoogleDrive_WritesTheBackup_AndANewStartIsNotBlocked() => _app.OnMainThread(async () =>
        {
            await MainPageAsync();
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage");
            var backup = await _app.Shown<DRARINIX.Views.DrarinixBackupPage, DRARINIX.ViewModels.DrarinixBackupPageViewModel>();
            var drive = System.IO.Path.Combine(_app.Data, ".config", "GoogleDrive");

            backup.RadioButtonClicked2.Execute(); // Google Drive
            backup.ExecuteCommand.Execute();

            await AppStart.Until(() => System.IO.Directory.Exists(drive) && System.IO.Directory.EnumerateFiles(drive, "*", System.IO.SearchOption.AllDirectories).Any());
            _app.Start();
            await AppStart.Until(() => _app.Page != null);
            Assert.DoesNotContain(Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>(), d => d.MessageText == DRARINIX.Resources.DrarinixResources.DataMigrationCannotLaunch);
        });
    }
}
