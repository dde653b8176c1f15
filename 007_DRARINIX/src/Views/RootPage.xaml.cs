/*
 * A master-detail root page that tells its drawer view model whenever the drawer is opened or
 * closed.
 */
namespace DRARINIX.Views
{
    using BelriVo.Core.UI.ViewModels;
    using BelriVo.Core.UI.Views;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class RootPage : MasterDetailPage
    {
        public RootPage()
        {
            this.InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Matching the property name picks IsPresented out of all property changes; a master
            // without that view model is skipped.
            if (IsPresentedProperty.PropertyName.Equals(propertyName))
            {
                (this.Master?.BindingContext as DrawerPageViewModel)?.OnPresentedChanged(this.IsPresented);
            }
        }
    }
}
