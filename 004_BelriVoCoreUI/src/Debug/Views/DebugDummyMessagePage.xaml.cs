/*
 * Xamarin.Forms page whose constructor only builds the controls declared in its XAML.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.Debug.Views
{
	public partial class DebugDummyMessagePage : ContentPage
	{
		public DebugDummyMessagePage()
		{
			InitializeComponent();
		}
	}
}
