using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>The IMAP account form as the user fills it on ImapAccountCreatePage and presses OK.</summary>
    internal static class ImapAccountForm
    {
        public static async Task<(BelriVo.Core.UI.App, ImapAccountCreatePageViewModel)> OpenAsync(UiEnvironment env)
        {
            var app = env.StartApp();
            await app.Navigation.NavigateAsync("/NavigationPage/ImapAccountCreatePage");
            var form = (ImapAccountCreatePageViewModel)UiEnvironment.CurrentPage(app).BindingContext;
            form.Address.Value = "user@localhost";
            form.ImapUserName.Value = form.SmtpUserName.Value = "user";
            form.ImapPassWord.Value = form.SmtpPassWord.Value = "secret";
            form.ImapServerAddress.Value = form.SmtpServerAddress.Value = "127.0.0.1";
            form.ImapServerPort.Value = "10993";
            form.SmtpServerPort.Value = "10465";
            return (app, form);
        }
    }

    public class ImapAccountCreateTests : IClassFixture<UiEnvironment>
    {
        private readonly UiEnvironment _env;
        public ImapAccountCreateTests(UiEnvironment env) { _env = env; }

        [Theory]
        [InlineData(nameof(ImapAccountCreatePageViewModel.SmtpPassWord), "")]      // every field is required
        [InlineData(nameof(ImapAccountCreatePageViewModel.ImapServerPort), "imap")] // a port must be a number
        [InlineData(nameof(ImapAccountCreatePageViewModel.SmtpServerPort), "3000000000")]
        public Task Ok_WithAnIncompleteFormOrABadPort_StoresNothingAndStaysOnTheForm(string field, string value) => _env.OnMainThread(async () =>
        {
            var (app, form) = await ImapAccountForm.OpenAsync(_env);
            ((Reactive.Bindings.ReactiveProperty<string>)form.GetType().GetProperty(field).GetValue(form)).Value = value;

            form.OkCommand.Execute(); // completes before its first await on these inputs

            Assert.Empty(await new AccountManager().GetAllAccountAsync());
            Assert.IsType<ImapAccountCreatePage>(UiEnvironment.CurrentPage(app));
        });
    }

    /// <summary>On 004's App: after OK the form goes on with LaunchAction.CreateAccount, which the product's
    /// DrarinixNavigationHandler does not take (ArgumentException), reported.</summary>
    public class ImapAccountCreatedTests : IClassFixture<CoreUiEnvironment>
    {
        private readonly UiEnvironment _env;
        public ImapAccountCreatedTests(CoreUiEnvironment env) { _env = env; }

        [Fact]
        public Task Ok_WithACompleteForm_StoresTheImapAccount_StartsItsSync_AndGoesOnToTheMainPage() => _env.OnMainThread(async () =>
        {
            var (app, form) = await ImapAccountForm.OpenAsync(_env);

            form.OkCommand.Execute();

            for (var i = 0; i < 100 && (await new AccountManager().GetAllAccountAsync()).Count == 0; i++) await Task.Delay(20);
            var account = (await new AccountManager().GetAllAccountAsync()).Single();
            Assert.Equal((ProtocolType.IMAP, "user@localhost", "127.0.0.1", 10993, 10465),
                (account.ProtocolType, account.MailAddress, account.ReceiveServerAddress, account.ReceivePort, account.SendPort));
            await UiEnvironment.Until(() => UiEnvironment.CurrentPage(app) is MainPage);
            await UiEnvironment.Until(() => !_env.ProtocolTasks.Started.IsEmpty); // its initial sync
        });
    }
}
