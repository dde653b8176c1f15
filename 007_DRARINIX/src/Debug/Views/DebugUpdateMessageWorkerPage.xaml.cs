/*
 * Code-behind for a XAML page whose constructor only loads the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugUpdateMessageWorkerPage : ContentPage
    {
        public DebugUpdateMessageWorkerPage()
        {
            InitializeComponent();
        }
    }
}
