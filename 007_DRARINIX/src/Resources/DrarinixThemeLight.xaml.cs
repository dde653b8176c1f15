/*
 * Code-behind for a XAML resource dictionary, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixThemeLight : ResourceDictionary
    {
		public DrarinixThemeLight()
		{
			// Loads the entries declared in the paired XAML markup.
			InitializeComponent();
		}
	}
}
