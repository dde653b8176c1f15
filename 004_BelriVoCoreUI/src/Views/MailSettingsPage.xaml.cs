using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class MailSettingsPage : ContentPage
    {
        public MailSettingsPage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
