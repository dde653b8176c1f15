using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class AccountSettingsPage : ContentPage
    {
        public AccountSettingsPage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
