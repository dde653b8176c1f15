using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.Resources;
using Xamarin.Forms;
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
            var form = await MailServer.FillImapAccountFormAsync(_app);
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
            Assert.Equal((ProtocolType.IMAP, MailServer.Address, 10143, 10587), (account.ProtocolType, account.MailAddress, account.ReceivePort, account.SendPort));
            await AppStart.Until(() => main.Items.SelectMany(g => g).Any(i => i.Model.Folder?.FolderType == FolderType.Inbox));
            Assert.Empty(_app.Crashes);
        });
    }

    /// <summary>Job: a wrong password on the IMAP form ends, at the user's pull-down, in the code's own notice of the rejected login.</summary>
    public class WrongPasswordTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public WrongPasswordTests(AppStart app) { _app = app; }

        [Fact]
        public Task WrongPassword_OnTheImapForm_IsNoticedAsTheAuthError() => _app.OnMainThread(async () =>
        {
            var main = await MailServer.CreateImapAccountAsync(_app, password: "wrong");
            await AppStart.Until(() => main.Items.SelectMany(g => g).Any()); // the account's row

            main.RefreshCommand.Execute();

            await AppStart.Until(() => Android.App.NotificationManager.Posted.Values.Any(n =>
                n.ContentTitle == BelriVo.Core.Resources.AppCoreResources.NotificationTitleReceiveError && n.ContentText.Contains("(Error code: 12101)")),
                () => "notices: " + string.Join(" / ", Android.App.NotificationManager.Posted.Values.Select(n => n.ContentTitle + ": " + n.ContentText)));
        });
    }

    /// <summary>Job: the M-IMAP form stores an M-IMAP account (its server, the carrier's, can't be had here).</summary>
    public class MimapAccountTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public MimapAccountTests(AppStart app) { _app = app; }

        [Fact]
        public Task MimapForm_StoresAnMimapAccount() => _app.OnMainThread(async () =>
        {
            await _app.App.Navigation.NavigateAsync("/NavigationPage/MimapAccountCreatePage");
            var form = await _app.Shown<DRARINIX.Views.MimapAccountCreatePage, DRARINIX.ViewModels.MimapAccountCreatePageViewModel>();
            form.Address.Value = "mimap@drarinix.test";
            form.Account.Value = "mimapuser";
            form.MimapPassWord.Value = "secret";
            form.MimapServerAddress.Value = "127.0.0.1";
            form.UseSsl.Value = true;

            form.OkCommand.Execute();

            await _app.Shown<MainPage, MainPageViewModel>();
            var account = Assert.Single(await new AccountManager().GetAllAccountAsync());
            Assert.Equal((ProtocolType.MIMAP, "mimap@drarinix.test"), (account.ProtocolType, account.MailAddress));
        });
    }

    /// <summary>Job: address portability, from the start of a new user: the carrier's settings page (its load events raised as its web
    /// view's renderer raises them) hands over the account, which ends on the main page as the address-portable account.</summary>
    public class AddressPortabilityTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public AddressPortabilityTests(AppStart app) { _app = app; }

        internal static IEnumerable<Element> Descendants(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        [Fact]
        public Task AddressPortability_AnsweredByTheCarriersPage_EndsOnTheMainPage_WithAnAddressPortableAccount() => _app.OnMainThread(async () =>
        {
            await _app.AgreeAndGrantAsync();
            var confirm = await _app.Shown<DRARINIX.Views.ConfirmDrarinixAddressPortabilityPage, DRARINIX.ViewModels.ConfirmDrarinixAddressPortabilityPageViewModel>();
            confirm.GoToAddressPortabilitySettingPageCommand.Execute();
            DRARINIX.CustomViews.WebSettingView carrier = null;
            await AppStart.Until(() => (carrier = Descendants(_app.Page).OfType<DRARINIX.CustomViews.WebSettingView>().FirstOrDefault()) != null);

            const string url = "https://set.mail.carrier.example/po/app/mailset";
            carrier.OnPageLoadStarted(url);
            carrier.OnPageLoadFinished(url, "<html><body><pre>{\"result_code\":\"000\",\"mail_addr\":\"test@drarinix.test\",\"tel_no\":\"09012345678\","
                + "\"imap_id\":\"test\",\"imap_password\":\"test\",\"imap_address\":\"127.0.0.1\",\"imap_port\":\"10143\","
                + "\"smtp_id\":\"test\",\"smtp_password\":\"test\",\"smtp_address\":\"127.0.0.1\",\"smtp_port\":\"10587\"}</pre></body></html>");

            await AppStart.TapAlert(string.Format(DrarinixResources.AddressPortabilitySucceedScraping, MailServer.Address), Android.Content.DialogInterface.ButtonNegative);
            await _app.Shown<MainPage, MainPageViewModel>();
            var account = Assert.Single(await new AccountManager().GetAllAccountAsync());
            Assert.Equal(AccountServiceType.Drarinix_AddressPortable, account.ServiceType);
        });
    }

    /// <summary>Jobs: the pages that change the product's IMAP account (made on the IMAP form with its carrier switch on) take it and go
    /// back: the web-setting page from the side menu, answered by the carrier's page as its web view's renderer raises it; the update page
    /// from the account's settings, whose call to the carrier's server ends in the code's own notice.</summary>
    public class CarrierAccountPagesTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public CarrierAccountPagesTests(AppStart app) { _app = app; }

        private async Task<IAccount> ProductImapAccountOnTheMainPageAsync()
        {
            if ((await new AccountManager().GetAllAccountAsync()).Count == 0)
            {
                await _app.AgreeAndGrantAsync();
                await _app.App.Navigation.NavigateAsync("/NavigationPage/ImapAccountCreatePage");
                var form = await _app.Shown<ImapAccountCreatePage, ImapAccountCreatePageViewModel>();
                form.IsDrarinixService.Value = true;
                form.Address.Value = MailServer.Address;
                form.ImapUserName.Value = form.SmtpUserName.Value = form.ImapPassWord.Value = form.SmtpPassWord.Value = "test";
                form.ImapServerAddress.Value = form.SmtpServerAddress.Value = "127.0.0.1";
                form.ImapServerPort.Value = "10993";
                form.SmtpServerPort.Value = "10465";
                form.OkCommand.Execute();
                await _app.Shown<MainPage, MainPageViewModel>();
            }
            await _app.StartAsync();
            await _app.Shown<MainPage, MainPageViewModel>();
            return (await new AccountManager().GetAllAccountAsync()).Single();
        }

        [Fact]
        public Task WebSettingPage_AnsweredByTheCarriersPage_ChangesTheAddress_AndGoesBack() => _app.OnMainThread(async () =>
        {
            var account = await ProductImapAccountOnTheMainPageAsync();
            await _app.TapMenuAsync(DRARINIX.Models.DrarinixDrawerItemProvider.AddressChangeAndFilterSettingId);
            await AppStart.TapAlert(string.Format(DrarinixResources.WebSettingConfirmMessage, account.MailAddress));
            await _app.Shown<DRARINIX.Views.DrarinixWebSettingPage, DRARINIX.ViewModels.DrarinixWebSettingPageViewModel>();
            var carrier = AddressPortabilityTests.Descendants(_app.Page).OfType<DRARINIX.CustomViews.WebSettingView>().Single();
            await AppStart.Until(() => carrier.Source != null); // the carrier's page asked for

            var changed = MailServer.Unique("changed").Replace(" ", "") + "@drarinix.test";
            const string url = "https://set.mail.carrier.example/po/app/mailset";
            carrier.OnPageLoadStarted(url);
            carrier.OnPageLoadFinished(url, "<html><body><pre>{\"result_code\":\"000\",\"mail_addr\":\"" + changed + "\",\"tel_no\":\"09012345678\","
                + "\"imap_id\":\"test\",\"imap_password\":\"test\",\"imap_address\":\"127.0.0.1\",\"imap_port\":\"10143\","
                + "\"smtp_id\":\"test\",\"smtp_password\":\"test\",\"smtp_address\":\"127.0.0.1\",\"smtp_port\":\"10587\"}</pre></body></html>");

            await AppStart.TapAlert(string.Format(DrarinixResources.AddressChangedMessage, changed), Android.Content.DialogInterface.ButtonNegative);
            await _app.Shown<MainPage, MainPageViewModel>();
            Assert.Equal(changed, (await new AccountManager().GetAllAccountAsync()).Single().MailAddress);
        });

        [Fact]
        public Task UpdatePage_FromTheAccountsSettings_AsksTheCarrier_AndGoesBack() => _app.OnMainThread(async () =>
        {
            var account = await ProductImapAccountOnTheMainPageAsync();
            await _app.TapMenuAsync("Setting");
            var settings = await _app.Shown<MailSettingsPage, MailSettingsPageViewModel>();
            SettingItemViewModel item = null;
            await AppStart.Until(() => (item = settings.SettingGroups.SelectMany(g => g).FirstOrDefault(i => i.Title == BelriVo.Core.UI.Resources.AppResources.AccountSetting)) != null);
            settings.ExecuteItemCommand.Execute(item);
            var accounts = await _app.Shown<AccountSettingsPage, AccountSettingsPageViewModel>();
            await AppStart.Until(() => (item = accounts.SettingGroups.SelectMany(g => g).FirstOrDefault(i => i.Title == account.MailAddress)) != null);
            accounts.ExecuteItemCommand.Execute(item);
            var details = await _app.Shown<AccountDetailsPage, AccountDetailsPageViewModel>();
            await AppStart.Until(() => (item = details.Items.FirstOrDefault(i => i.Title == DrarinixResources.AccountDetailUpdateSettings)) != null);

            details.ExecuteItemCommand.Execute(item);

            await _app.Shown<DRARINIX.Views.DrarinixUpdateAccountPage, DRARINIX.ViewModels.DrarinixUpdateAccountPageViewModel>();
            // The carrier's server can't be had: the code's own notice of it (not that the account is not the carrier's).
            await AppStart.TapAlert(DrarinixResources.ProvErrorOffline, Android.Content.DialogInterface.ButtonNegative);
            await _app.Shown<AccountDetailsPage, AccountDetailsPageViewModel>();
        });
    }

    /// <summary>Job: the Google Drive sign-in (backup page, Google Drive): the browser's redirect to the redirect URI the sign-in registered,
    /// with a code, is taken by the interceptor and handed to the sign-in, whose token request (Google's, which can't be had here) ends in
    /// the code's own error path: the sign-in page goes back to the backup page.</summary>
    public class OAuth2RedirectTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public OAuth2RedirectTests(AppStart app) { _app = app; }

        [Fact]
        public Task GoogleDriveSignIn_TheBrowsersRedirectWithACode_EndsTheSignIn_BackOnTheBackupPage() => _app.OnMainThread(async () =>
        {
            // A user who agreed to the usage data at the first start goes to the sign-in without the page's consent step.
            await _app.AgreeAndGrantAsync();
            await MailServer.CreateImapAccountAsync(_app);
            await _app.App.Navigation.NavigateAsync("/NavigationPage/DrarinixBackupPage");
            var backup = await _app.Shown<DRARINIX.Views.DrarinixBackupPage, DRARINIX.ViewModels.DrarinixBackupPageViewModel>();
            backup.SelectedIndex.Value = 1; // Google Drive
            backup.RadioButtonClicked2.Execute();
            await _app.Shown<DRARINIX.Views.GoogleDriveAuthenticationPage, DRARINIX.ViewModels.GoogleDriveAuthenticationPageViewModel>();
            Android.Content.Intent browser = null;
            await AppStart.Until(() => (browser = Android.App.Instrumentation.SentIntents.LastOrDefault(i => i.Data?.Scheme == "https")) != null);
            var signIn = System.Web.HttpUtility.ParseQueryString(new System.Uri(browser.Data.ToString()).Query);

            // The user signs in; the browser goes to the redirect URI with the code.
            Android.App.Application.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView,
                Android.Net.Uri.Parse(signIn["redirect_uri"] + "?state=" + signIn["state"] + "&code=4%2F0AbCdEf")).AddFlags(Android.Content.ActivityFlags.NewTask));

            await _app.Shown<DRARINIX.Views.DrarinixBackupPage, DRARINIX.ViewModels.DrarinixBackupPageViewModel>();
            Assert.Empty(_app.Crashes);
        });
    }
}
