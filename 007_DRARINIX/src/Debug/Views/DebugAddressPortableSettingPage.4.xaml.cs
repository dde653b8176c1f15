using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugAddressPortableSettingPage : ContentPage
    {
    }
}
