/*
 * Resource dictionary whose entries are declared in its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Resources
{
    public partial class AppStyles : ResourceDictionary
    {
        public AppStyles()
        {
            // Adds the XAML-declared resources to this dictionary.
            InitializeComponent();
        }
    }
}
