/*
 * Code-behind for a XAML resource dictionary, whose constructor loads the markup-declared
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    public partial class AgreementPageResources : ResourceDictionary
    {
        public AgreementPageResources()
        {
            InitializeComponent();
        }
    }
}
