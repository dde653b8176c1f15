using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Prism.Navigation;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Creating a user folder from MailFolderListPage in the product: the name the user enters in the entry dialog is validated,
    /// through DrarinixAccountBehaviorResolver.</summary>
    public class FolderCreateTests : IClassFixture<UiEnvironment>
    {
        private readonly UiEnvironment _env;
        public FolderCreateTests(UiEnvironment env) { _env = env; }

        private async Task<(BelriVo.Core.UI.App, MailFolderListPageViewModel, IAccount)> OpenFolderListAsync(params string[] enteredNames)
        {
            if ((await new AccountManager().GetAllAccountAsync()).Count == 0)
                await CoreEnvironment.NewLocalDataService().CreateAccountAsync(new AccountData { AccountName = "Test", MailAddress = "test@localhost", ProtocolType = (int)BelriVo.Core.Protocol.ProtocolType.IMAP_SMTP,
                    // The service type the product's resolver gives its IMAP behaviour (with the reserved-name checker).
                    ServiceType = (int)AccountServiceType.Generic });
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            var app = _env.StartApp();
            await app.Navigation.NavigateAsync("/NavigationPage/MailFolderListPage", new NavigationParameters().SetAccount(account));
            UiEnvironment.Render(app.MainPage);
            _env.Alerts.Clear();
            _env.EntryAlerts.Shown = 0;
            foreach (var name in enteredNames) _env.EntryAlerts.Answers.Enqueue(name);
            return (app, (MailFolderListPageViewModel)UiEnvironment.CurrentPage(app).BindingContext, account);
        }

        [Theory]
        [InlineData(" \t ", nameof(AppCoreResources.EmptyUserFolderName))]
        [InlineData("Work/2024", nameof(AppCoreResources.IncludeInvalidCharacterForUserFolderName))] // the folder delimiter
        public Task CreateFolder_WithABadName_ShowsWhy_AndAsksAgain(string name, string message) => _env.OnMainThread(async () =>
        {
            var (_, folderList, account) = await OpenFolderListAsync(name);

            await folderList.CreateFolderCommand.ExecuteAsync();

            Assert.Equal(new[] { AppCoreResources.ResourceManager.GetString(message) }, _env.Alerts);
            Assert.Equal(2, _env.EntryAlerts.Shown); // asked again; cancelled the second time
            Assert.DoesNotContain(await new CommonDataStore().GetFolderListAsync(account), f => f.FolderType == FolderType.UserMade);
        });

        [Fact]
        public Task CreateFolder_WithAFreeName_StoresTheUserFolder_AndOpensItsSettings() => _env.OnMainThread(async () =>
        {
            var (app, folderList, account) = await OpenFolderListAsync("Work");

            await folderList.CreateFolderCommand.ExecuteAsync();

            Assert.Empty(_env.Alerts);
            Assert.Contains(await new CommonDataStore().GetFolderListAsync(account), f => f.FolderType == FolderType.UserMade && f.FolderName == "Work");
            Assert.IsType<MailFolderSettingsPage>(UiEnvironment.CurrentPage(app));
        });
    }
}
