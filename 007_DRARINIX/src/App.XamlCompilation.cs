using Xamarin.Forms.Xaml;

namespace DRARINIX
{
    // App.xaml goes through the XAML compiler, so that its clr-namespace without an assembly names this assembly
    // even when the App that loads it is a subclass in another assembly (DRARINIX.Common.Droid.App).
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App
    {
    }
}
