/*
 * Code-behind for a page whose layout comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DebugPollingSettingPage : ContentPage
	{
		public DebugPollingSettingPage()
		{
			// Builds the XAML-declared controls; named elements stay unset until this runs.
			InitializeComponent();
		}
	}
}
