/*
 * Xamarin.Forms page whose code-behind only builds its XAML-declared layout.
 */
using Xamarin.Forms;

namespace DRARINIX.Views
{
    public partial class DrarinixIndividualNotificationRegisterPage : ContentPage
    {
        public DrarinixIndividualNotificationRegisterPage()
        {
            // Without this call, the page's XAML controls are never created.
            InitializeComponent();
        }
    }
}
