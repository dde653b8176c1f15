/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that adds no logic beyond loading its markup.
 */
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugAdsSettingsPage : ContentPage
    {

        public DebugAdsSettingsPage()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
