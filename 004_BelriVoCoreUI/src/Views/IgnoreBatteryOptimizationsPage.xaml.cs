using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class IgnoreBatteryOptimizationsPage : ContentPage
    {
        public IgnoreBatteryOptimizationsPage()
        {
            // Binding context comes from Prism autowiring declared in XAML, not here.
            InitializeComponent();
        }
    }
}
