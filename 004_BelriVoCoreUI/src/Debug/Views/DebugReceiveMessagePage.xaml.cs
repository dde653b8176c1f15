/*
 * Xamarin.Forms page whose constructor builds its layout from the XAML markup.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.Debug.Views
{
    public partial class DebugReceiveMessagePage : ContentPage
    {
        public DebugReceiveMessagePage()
        {
            // XAML-named controls stay null until this call runs.
            InitializeComponent();
        }
    }
}
