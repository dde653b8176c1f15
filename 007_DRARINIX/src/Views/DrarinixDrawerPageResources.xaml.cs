/*
 * Code-behind for a XAML resource dictionary whose entries are declared in markup.
 */
using BelriVo.Core.UI.Views;
using Xamarin.Forms;

namespace DRARINIX.Views
{
    public partial class DrarinixDrawerPageResources : ResourceDictionary
    {
        public DrarinixDrawerPageResources()
        {
            // Loads the XAML-declared entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
