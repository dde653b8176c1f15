using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
	// --- Summary ---
	// This custom view is separator. In detail, it is used as lisview item separator.
	// The advantage of this view is below:
	//   1) Not display the separator on ListView before first item.
	// ---
	public partial class ListViewSeparator : View
	{
		public ListViewSeparator()
		{
			// Loads the XAML; its converter gets the ancestor ListView and item context.
			InitializeComponent();
		}
	}
}
