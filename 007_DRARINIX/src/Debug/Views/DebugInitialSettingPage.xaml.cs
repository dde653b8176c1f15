/*
 * Xamarin.Forms page whose content is declared in XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugInitialSettingPage : ContentPage
    {
        public DebugInitialSettingPage()
        {
            // Builds the XAML-declared controls; named element fields stay null before this call.
            InitializeComponent();
        }
    }
}
