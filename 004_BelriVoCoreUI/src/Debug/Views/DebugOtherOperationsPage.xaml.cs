/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugOtherOperationsPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent builds the page's content from its XAML markup.
        /// </summary>
        public DebugOtherOperationsPage() => InitializeComponent();
    }
}
