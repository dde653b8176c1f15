/*
 * Xamarin.Forms page whose content is declared in its XAML file.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.Debug.Views
{
	public partial class DebugAnalyticsPage : ContentPage
	{
		public DebugAnalyticsPage()
		{
			// Loads the XAML-declared controls.
			InitializeComponent();
		}
	}
}
