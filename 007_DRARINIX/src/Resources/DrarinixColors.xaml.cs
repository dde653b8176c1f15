/*
 * Code-behind for a compiled XAML resource dictionary whose constructor loads its entries from the
 * paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixColors : ResourceDictionary
    {
        public DrarinixColors()
        {
            InitializeComponent();
        }
    }
}
