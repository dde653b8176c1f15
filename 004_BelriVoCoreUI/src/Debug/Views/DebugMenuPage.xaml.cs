/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugMenuPage
    {
        public DebugMenuPage()
        {
            InitializeComponent();
        }
    }
}
