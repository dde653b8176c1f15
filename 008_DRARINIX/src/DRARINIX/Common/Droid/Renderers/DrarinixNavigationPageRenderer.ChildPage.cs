using Xamarin.Forms;

namespace DRARINIX.Common.Droid.Renderers
{
    public partial class DrarinixNavigationPageRenderer
    {
        /// <summary>
        /// On a tabbed page, a change of tab rebuilds the toolbar for the new child page; removing
        /// before adding keeps one subscription when the same page is set again.
        /// </summary>
        private void SetupChildPageIfNeeded()
        {
            if (CurrentPage is TabbedPage tabbedPage)
            {
                tabbedPage.CurrentPageChanged -= OnChildPageChanged;
                tabbedPage.CurrentPageChanged += OnChildPageChanged;
            }
        }
    }
}
