using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Pressing send on MailComposerPage: the composer's input check stops the send and shows why.</summary>
    public class MailComposerSendCheckTests : IClassFixture<UiEnvironment>
    {
        private readonly UiEnvironment _env;
        public MailComposerSendCheckTests(UiEnvironment env) { _env = env; }

        private async Task<(BelriVo.Core.UI.App, MailComposerPageViewModel)> OpenComposerAsync()
        {
            var store = new CommonDataStore();
            if ((await new AccountManager().GetAllAccountAsync()).Count == 0)
            {
                await CoreEnvironment.NewLocalDataService().CreateAccountAsync(new AccountData
                {
                    AccountName = "Test", MailAddress = "test@localhost", ProtocolType = (int)BelriVo.Core.Protocol.ProtocolType.IMAP_SMTP,
                });
                var created = (await new AccountManager().GetAllAccountAsync()).Single();
                await store.CreateFolderAsync(created, new[] { store.GetFolderBuilder(created).FolderName("Drafts").FolderType(FolderType.Drafts).Build() }, true);
            }
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            var app = _env.StartApp();
            await app.Navigation.NavigateAsync("/NavigationPage/MailComposerPage", new NavigationParameters().SetAccount(account));
            UiEnvironment.Render(app.MainPage);
            await Task.Delay(300); // the composer loads its draft without being awaited
            _env.Alerts.Clear();
            return (app, (MailComposerPageViewModel)UiEnvironment.CurrentPage(app).BindingContext);
        }

        [Fact]
        public Task Send_ToARecipient_AsksToConfirmTheSend() => _env.OnMainThread(async () =>
        {
            var (_, composer) = await OpenComposerAsync();
            composer.ToEditable.Value = "friend@example.com";
            composer.ToEntryUnfocusedCommand.Execute(null);
            await UiEnvironment.Until(() => composer.ToDestinations.Count == 1);
            _env.AlertAnswer = false;

            await composer.SendMailCommand.ExecuteAsync();

            _env.AlertAnswer = true;
            Assert.Equal(new[] { AppResources.SendMessageConfirmAlertMessage }, _env.Alerts);
        });

        [Theory]
        [InlineData("", nameof(AppResources.MailComposerNotSetDestination))]
        [InlineData("someone@exam", nameof(AppResources.MailComposerNotCompleteInputDestinations))] // typed, not made a recipient
        public Task Send_WithoutARecipient_ShowsWhy_AndSendsNothing(string typedTo, string message) => _env.OnMainThread(async () =>
        {
            var (_, composer) = await OpenComposerAsync();

            composer.ToEditable.Value = typedTo;
            await composer.SendMailCommand.ExecuteAsync();

            var alert = Assert.Single(_env.Alerts);
            Assert.StartsWith(AppResources.ResourceManager.GetString(message), alert);
            Assert.DoesNotContain(AppResources.SendMessageConfirmAlertMessage, _env.Alerts);
        });
    }
}
