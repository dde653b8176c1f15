using BelriVo.Core.UI.Views;
using DRARINIX.Debug.ViewModels;
using Reactive.Bindings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugSimInformationSettingPage : ContentPage, IPageChangedHandler
    {
    }
}
