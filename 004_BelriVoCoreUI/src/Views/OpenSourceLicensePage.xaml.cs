using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class OpenSourceLicensePage : ContentPage
    {
        public OpenSourceLicensePage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
