/*
 * Resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Resources
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppThemeLight : ResourceDictionary
	{
		public AppThemeLight()
		{
			// Loads the XAML-declared resources into this dictionary.
			InitializeComponent();
		}
	}
}
