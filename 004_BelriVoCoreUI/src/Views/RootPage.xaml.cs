using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    /// <summary>
    /// The drawer (Master) beside the navigation stack (Detail).
    /// </summary>
    public partial class RootPage : MasterDetailPage
    {
        public RootPage()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Passes the drawer's open or closed state to its view model.
            if (IsPresentedProperty.PropertyName.Equals(propertyName))
            {
                (Master?.BindingContext as DrawerPageViewModel)?.OnPresentedChanged(IsPresented);
            }
        }
    }
}
