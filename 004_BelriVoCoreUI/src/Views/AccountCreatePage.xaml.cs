/*
 * Code-behind for a Xamarin.Forms content page whose constructor only loads its compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountCreatePage : ContentPage
	{
		public AccountCreatePage()
		{
			InitializeComponent();
		}
	}
}
