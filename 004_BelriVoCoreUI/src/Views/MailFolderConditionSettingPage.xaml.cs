/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailFolderConditionSettingPage : ContentPage
    {
        public MailFolderConditionSettingPage()
        {
            // Builds the controls declared in XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
