using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Job: an IMAP account made on the local server reaches the main page; the form's checks.</summary>
    public class ImapAccountTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public ImapAccountTests(AppStart app) { _app = app; }

        [Theory]
        [InlineData(nameof(ImapAccountCreatePageViewModel.SmtpPassWord), "")]      // every field is required
        [InlineData(nameof(ImapAccountCreatePageViewModel.ImapServerPort), "imap")] // a port must be a number
        [InlineData(nameof(ImapAccountCreatePageViewModel.SmtpServerPort), "3000000000")]
        public Task Ok_WithAnIncompleteFormOrABadPort_StoresNothingAndStaysOnTheForm(string field, string value) => _app.OnMainThread(async () =>
        {
            await _app.App.Navigation.NavigateAsync("/NavigationPage/ImapAccountCreatePage");
            var form = await _app.Shown<ImapAccountCreatePage, ImapAccountCreatePageViewModel>();
            form.Address.Value = MailServer.Address;
            form.ImapUserName.Value = form.SmtpUserName.Value = form.ImapPassWord.Value = form.SmtpPassWord.Value = "test";
            form.ImapServerAddress.Value = form.SmtpServerAddress.Value = "127.0.0.1";
            form.ImapServerPort.Value = "10993";
            form.SmtpServerPort.Value = "10465";
            ((Reactive.Bindings.ReactiveProperty<string>)form.GetType().GetProperty(field).GetValue(form)).Value = value;

            form.OkCommand.Execute(); // completes before its first await on these inputs

            Assert.Empty(await new AccountManager().GetAllAccountAsync());
            Assert.IsType<ImapAccountCreatePage>(_app.Page);
        });

        [Fact]
        public Task ImapAccount_OnTheLocalServer_ReachesTheMainPage_ListingItsInbox() => _app.OnMainThread(async () =>
        {
            var main = await MailServer.CreateImapAccountAsync(_app);

            var account = Assert.Single(await new AccountManager().GetAllAccountAsync());
            Assert.Equal((ProtocolType.IMAP, MailServer.Address, 10993, 10465), (account.ProtocolType, account.MailAddress, account.ReceivePort, account.SendPort));
            await AppStart.Until(() => main.Items.SelectMany(g => g).Any(i => i.Model.Folder?.FolderType == FolderType.Inbox));
            Assert.Empty(_app.Crashes);
        });
    }
}
