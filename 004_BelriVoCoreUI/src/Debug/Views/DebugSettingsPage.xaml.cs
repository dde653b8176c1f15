/*
 * Backs a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml; 

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugSettingsPage : ContentPage
    {
		public DebugSettingsPage()
		{
			// Builds the XAML-declared controls; they don't exist until this runs.
			InitializeComponent();
		}
    }
}
