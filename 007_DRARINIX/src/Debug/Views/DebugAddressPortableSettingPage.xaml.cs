/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time and loaded when
 * constructed.
 */
namespace DRARINIX.Debug.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DebugAddressPortableSettingPage : Xamarin.Forms.ContentPage
    {
        public DebugAddressPortableSettingPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
