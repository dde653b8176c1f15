/*
 * Code-behind for a XAML view that is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugUpdateInfoSettingsPage
    {
        /// <summary>
        /// InitializeComponent builds the view's controls from its markup.
        /// </summary>
        public DebugUpdateInfoSettingsPage() => InitializeComponent();
    }
}
