/*
 * Xamarin.Forms page code-behind; its XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureSettingsPage : ContentPage
    {
        public SignatureSettingsPage()
        {
            // Creates the XAML-declared controls; named elements are null before this.
            InitializeComponent();
        }
    }
}
