using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    /// <summary>
    /// Row and header templates of the side menu (MainPage).
    /// </summary>
    public partial class MainPageResources : ResourceDictionary
    {
        public MainPageResources()
        {
            InitializeComponent();
        }
    }
}
