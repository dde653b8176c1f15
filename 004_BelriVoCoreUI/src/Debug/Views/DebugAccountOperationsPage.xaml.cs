/*
 * Xamarin.Forms page whose layout is declared in its XAML markup.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.Debug.Views
{
    public partial class DebugAccountOperationsPage : ContentPage
    {
        public DebugAccountOperationsPage()
        {
            // Creates the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
