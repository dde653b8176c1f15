using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.ViewModels;
using DRARINIX.Views;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Job: the first start, to the first page; Deny closes the app.</summary>
    public class FirstStartTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public FirstStartTests(AppStart app) { _app = app; }

        [Fact]
        public Task NewUser_GetsTheUsageDataPage_AndAgreeing_GoesOnToThePermissions() => _app.OnMainThread(async () =>
        {
            var usageData = await _app.Shown<AnalyticsPage, AnalyticsPageViewModel>();

            usageData.AgreeCommand.Execute(null);

            await _app.Shown<RequestPermissionsPage, RequestPermissionsPageViewModel>();
            Assert.Empty(_app.Crashes);
        });

        [Fact(Skip = "waits on issue 12")]
        public Task DenyingThePermissions_ClosesTheApp() => _app.OnMainThread(async () =>
        {
            Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", "deny");
            try
            {
                _app.Start();
                await _app.Shown<RequestPermissionsPage, RequestPermissionsPageViewModel>();
                await AppStart.Until(() => _app.Activity.IsFinishing);
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_PERMISSIONS", null); }
        });
    }

    /// <summary>Job: a second start on the same data folder.</summary>
    public class SecondStartTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public SecondStartTests(AppStart app) { _app = app; }

        [Fact(Skip = "waits on issues 12 and 14")]
        public Task SecondStart_KeepsTheConsentAndThePermissions_AndComesUpWithoutACrash() => _app.OnMainThread(async () =>
        {
            (await _app.Shown<AnalyticsPage, AnalyticsPageViewModel>()).AgreeCommand.Execute(null);
            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>(); // no SIM

            _app.Start();

            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>();
            Assert.Empty(_app.Crashes);
        });
    }
}
