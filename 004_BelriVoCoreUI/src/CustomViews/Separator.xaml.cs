/*
 * Code-behind for a separator view whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Separator : View
    {
        public Separator()
        {
            InitializeComponent();
        }
    }
}
