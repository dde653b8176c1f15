/*
 * A Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace DRARINIX.Debug.Views
{
    public partial class DebugImapReportJunkAddressSettingPage : ContentPage
    {
        public DebugImapReportJunkAddressSettingPage()
        {
            InitializeComponent();
        }
    }
}
