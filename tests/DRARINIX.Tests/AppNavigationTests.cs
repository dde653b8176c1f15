using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>The product's App (DRARINIX.App on 004's) started as the launcher activity starts it: its pages by name, and navigation to them.</summary>
    public class AppNavigationTests : IClassFixture<UiEnvironment>
    {
        private readonly UiEnvironment _env;
        public AppNavigationTests(UiEnvironment env) { _env = env; }

        [Fact]
        public Task App_ResolvesEveryPageItRegistersForNavigation_ByName() => _env.OnMainThread(async () =>
        {
            var app = _env.StartApp();

            var pages = app.Container.Registrations
                .Where(r => r.RegisteredType == typeof(object) && r.Name != null).ToList();
            Assert.Contains(pages, r => r.Name == nameof(MailComposerPage));

            var failed = pages.Select(r =>
            {
                try { return app.Container.Resolve<object>(r.Name).GetType() == r.MappedToType ? null : r.Name; }
                catch (Exception e) { return r.Name + ": " + string.Join(" / ", System.Text.RegularExpressions.Regex.Matches(e.ToString(), "No public constructor[^\r\n]*").Select(m => m.Value).Distinct()); }
            }).Where(f => f != null).ToList();
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        });

        [Fact]
        public Task NavigateAsync_ShowsTheNamedPage_WithItsViewModel_WhichGetsTheParameters() => _env.OnMainThread(async () =>
        {
            var app = _env.StartApp();

            await app.Navigation.NavigateAsync("/NavigationPage/EulaPage",
                new NavigationParameters().SetStartupPurpose(StartupPurpose.ReadOnly));

            var page = Assert.IsType<EulaPage>(UiEnvironment.CurrentPage(app));
            Assert.IsType<global::DRARINIX.Views.NavigationPage>(app.MainPage); // the product registers its own NavigationPage
            var viewModel = Assert.IsType<EulaPageViewModel>(page.BindingContext);
            // OnNavigatedTo handed the parameters to the model: read-only mode, with the page's title.
            Assert.True(viewModel.IsReadOnlyMode.Value);
            Assert.Equal(AppResources.EulaPageTitle, viewModel.PageTitle.Value);
        });
    }
}
