using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    /// <summary>
    /// Resources of the mail detail page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailDetailPageResources : ResourceDictionary
    {
        /// <summary>
        /// Merged into the page's resources so attachment item styles and templates are shared by
        /// name.
        /// </summary>
        public MailDetailPageResources()
        {
            // Must run first; it loads the compiled XAML entries into this dictionary.
            InitializeComponent();
        }
    }
}
