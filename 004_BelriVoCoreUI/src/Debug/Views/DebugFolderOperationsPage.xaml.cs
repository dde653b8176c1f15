/*
 * Declares a Xamarin.Forms page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BelriVo.Core.UI.Debug.ViewModels;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugFolderOperationsPage : ContentPage
    {
        public DebugFolderOperationsPage()
        {
            // Builds the XAML-declared controls, so it must run before any of them is used.
            InitializeComponent();
        }
    }
}
