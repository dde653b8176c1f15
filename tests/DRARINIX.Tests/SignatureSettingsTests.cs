using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.ViewModels;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>SignatureSettingsPage: the signature entered in the editor dialog is saved to the settings and shown.</summary>
    public class SignatureSettingsTests : IClassFixture<UiEnvironment>
    {
        private readonly UiEnvironment _env;
        public SignatureSettingsTests(UiEnvironment env) { _env = env; }

        [Fact]
        public Task SettingTheSignature_OpensTheEditorEmpty_AndSavesTheTextAccepted() => _env.OnMainThread(async () =>
        {
            var app = _env.StartApp();
            await app.Navigation.NavigateAsync("/NavigationPage/SignatureSettingsPage");
            var page = (SignatureSettingsPageViewModel)UiEnvironment.CurrentPage(app).BindingContext;
            await UiEnvironment.Until(() => page.SettingGroups.FirstOrDefault()?.Count == 2);
            var item = page.SettingGroups[0].Single(i => i.Title == AppResources.SetSignature);
            Assert.Equal(AppResources.SignatureNotSetText, item.DetailText.Value);

            page.ExecuteItemCommand.Execute(item);

            Assert.Equal("", _env.EditorAlert.Shown.Text); // "not set" is not offered as the text to edit
            _env.EditorAlert.Shown.Accept.Command.Execute(new EditorAlertResult { EntryValue = "Best regards" });
            await UiEnvironment.Until(() => item.DetailText.Value == "Best regards");
            Assert.Equal("Best regards", (await new CommonDataStore().GetSettingsDataAsync()).SignatureText);
        });
    }
}
