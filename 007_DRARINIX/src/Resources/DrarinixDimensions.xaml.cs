/*
 * Pairs with a compiled XAML file; constructing it fills this resource dictionary through the
 * generated InitializeComponent call.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixDimensions : ResourceDictionary
    {
        public DrarinixDimensions()
        {
            InitializeComponent();
        }
    }
}
