using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    /// <summary>
    /// Converters and templates of the drawer; a product merges it and replaces templates.
    /// </summary>
    public partial class DrawerPageResources : ResourceDictionary
    {
        public DrawerPageResources()
        {
            InitializeComponent();
        }
    }
}
