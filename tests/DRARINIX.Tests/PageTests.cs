using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using DRARINIX.Common.Droid.Resources;
using Xamarin.Forms;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Jobs of the pages as the Forms platform shows them: the mail list's tabs get their page states, and the release notes
    /// of a later start show their title.</summary>
    public class PageTests : IClassFixture<AppStart>
    {
        private readonly AppStart _app;
        public PageTests(AppStart app) { _app = app; }

        [Fact]
        public Task SwitchingTheMailListTabs_RunsTheirPageStates() => _app.OnMainThread(async () =>
        {
            var main = await _app.MainPageAsync();
            IMainPageItem inbox = null;
            await AppStart.Until(() => (inbox = main.Items.SelectMany(g => g).FirstOrDefault(i => i.Model.Folder?.FolderType == FolderType.Inbox)) != null);
            await main.ItemTappedCommand.ExecuteAsync(inbox);
            TabbedPage tabs = null;
            await AppStart.Until(() => (tabs = _app.Page as TabbedPage)?.CurrentPage is MailListPage, () => "page shown: " + _app.Page?.GetType().Name);
            var listPage = tabs.CurrentPage;
            var list = (MailListPageViewModel)listPage.BindingContext;
            await AppStart.Until(() => list.Page == listPage); // the tab shown has appeared

            tabs.CurrentPage = tabs.Children.OfType<MailGroupPage>().Single(); // the user taps the other tab
            Assert.Null(list.Page);

            tabs.CurrentPage = listPage;
            Assert.Same(listPage, list.Page);
        });

        [Fact]
        public Task ReleaseNotes_OnALaterStart_ShowTheirTitle() => _app.OnMainThread(async () =>
        {
            var before = Dialog.Shown.Count;

            await _app.MainPageAsync(); // a first start, then a later one

            var shown = Dialog.Shown.Skip(before).OfType<AlertDialog>().Where(d => d.IsShowing && d.View != null);
            Assert.Contains(DrarinixDroidResources.ReleaseNoteTitle1, shown.Select(d => d.View.FindViewById<TextView>(DRARINIX.Common.Droid.Resource.Id.releaseNoteHeaderTitle)?.Text));
        });
    }
}
