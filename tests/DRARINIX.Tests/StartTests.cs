using System;
using System.Threading.Tasks;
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

            _app.Start();

            await _app.Shown<ConfirmDrarinixAddressPortabilityPage, ConfirmDrarinixAddressPortabilityPageViewModel>();
            Assert.Empty(_app.Crashes);
        });
    }
}
