using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;

namespace DRARINIX.Debug.Views
{
    /// <summary>
    /// デバッグ用のauメール持ち運び接続先設定ページです。
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugAddressPortableSettingPage : ContentPage
    {
    }
}
