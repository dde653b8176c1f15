/*
 * Resource dictionary whose entries are loaded from its XAML markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Resources
{
    public partial class AppColors : ResourceDictionary
    {
        public AppColors()
        {
            InitializeComponent();
        }
    }
}
