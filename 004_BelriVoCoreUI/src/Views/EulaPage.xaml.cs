using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class EulaPage : ContentPage
    {
        public EulaPage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
