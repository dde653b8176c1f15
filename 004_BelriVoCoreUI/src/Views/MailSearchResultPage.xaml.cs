/*
 * Reuses the mail list page for search results and overrides only how the navigate-up button is
 * handled.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    public class MailSearchResultPage : MailListPage, INavigateUpHandler
    {
        public MailSearchResultPage()
        {
        }

        public override bool OnNavigateUpButtonPressed()
        {
            // Base back handling runs only when FinishSelectionMode returns false.
            return FinishSelectionMode() || base.OnBackButtonPressed();
        }
    }
}
