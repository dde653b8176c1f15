using System.Threading.Tasks;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Unity;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>The start of a fresh install: BelriVoNavigationHandler's chain from the EULA on (no account in this class), on 004's App:
    /// the product's DrarinixNavigationHandler takes no LaunchAction.Initialize/AgreeEula (ArgumentException), reported.</summary>
    public class FirstStartTests : IClassFixture<CoreUiEnvironment>
    {
        private readonly UiEnvironment _env;
        public FirstStartTests(CoreUiEnvironment env) { _env = env; }

        [Fact]
        public Task FirstStart_ShowsTheEulaToConfirm_AndAgreeing_RecordsItAndGoesOnToAccountCreation() => _env.OnMainThread(async () =>
        {
            _env.Battery.Ignoring = true;
            var app = _env.StartApp();

            app.NavigateToFirstPage(app.Container.Resolve<INavigationHandler>());

            await UiEnvironment.Until(() => UiEnvironment.CurrentPage(app) is EulaPage);
            var eula = (EulaPageViewModel)UiEnvironment.CurrentPage(app).BindingContext;
            Assert.False(eula.IsReadOnlyMode.Value);

            eula.AgreeCommand.Execute(null);

            await UiEnvironment.Until(() => UiEnvironment.CurrentPage(app) is AccountCreatePage);
            await UiEnvironment.Until(() => new AgreementVersionCodeManager().IsAgreedEula());
        });

        [Fact]
        public Task Disagreeing_ToTheEula_ClosesTheApplication() => _env.OnMainThread(async () =>
        {
            var app = _env.StartApp();
            await app.Navigation.NavigateAsync("/NavigationPage/EulaPage",
                new NavigationParameters().SetStartupPurpose(StartupPurpose.Confirm));

            ((EulaPageViewModel)UiEnvironment.CurrentPage(app).BindingContext).DisagreeCommand.Execute(null);

            Assert.Equal(new[] { true }, _env.Closer.Calls);
        });

        [Theory]
        [InlineData(false, "/NavigationPage/IgnoreBatteryOptimizationsPage")] // first launch, battery optimised
        [InlineData(true, "/NavigationPage/AccountCreatePage")]
        public Task AfterTheEula_TheBatteryPageComesOnlyWhenNotExempt_ThenAccountCreation(bool exempt, string expected) => _env.OnMainThread(async () =>
        {
            _env.Battery.Ignoring = exempt;

            var next = await new BelriVoNavigationHandler().GetNextPage(LaunchAction.AgreeEula);

            Assert.Equal(expected, next.PagePath);
        });
    }
}
