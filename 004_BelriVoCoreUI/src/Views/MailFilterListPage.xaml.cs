using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class MailFilterListPage : ContentPage
    {
        public MailFilterListPage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
