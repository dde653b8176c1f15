/*
 * Splash screen page whose code-behind only loads its XAML layout, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixSplashPage : ContentPage
    {
        public DrarinixSplashPage()
        {
            InitializeComponent();
        }
    }
}
