/*
 * Drawer menu for a master-detail layout: a tapped item goes, with the navigation service of the
 * detail page's current view model, to the drawer's view model, and the drawer closes when that
 * call succeeds. Prism's Destroy or Dispose disposes the binding context once.
 */
namespace DRARINIX.Views
{
    using System;

    using Prism.Navigation;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using BelriVo.Core.Utility;
    using BelriVo.Core.UI.CustomViews;
    using BelriVo.Core.UI.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerPage : ContentPage, IDestructible, IDisposable
    {
        public DrawerPage()
        {
            InitializeComponent();
        }

        private async void ListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var masterDetailPage = this.Parent as MasterDetailPage;
            // Any missing link in this chain yields null, and that null is still passed on to
            // PageChangeAsync.
            var navigationService = ((masterDetailPage?.Detail as NavigationPage)?.CurrentPage?.BindingContext as INavigationServiceProvider)?.GetNavigationService();
            var drawerPageViewModel = this.BindingContext as DrawerPageViewModel;

            if ((masterDetailPage != null) && (drawerPageViewModel != null))
            {
                // A true result hides the drawer; false leaves it open.
                masterDetailPage.IsPresented = !await drawerPageViewModel.PageChangeAsync(navigationService, e.Item as DrawerItem);
            }
        }

        #region IDestructible
        public void Destroy()
        {
            this.Dispose();
        }
        #endregion IDestructible


        #region IDisposable
        private bool _disposed { get; set; } = false;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Destroy or Dispose calls do nothing after the first.
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;

            // The finalizer passes false, so the binding context is not touched from it.
            if (disposing)
            {
                (this.BindingContext as IDisposable)?.Dispose();
            }
        }

        ~DrawerPage()
        {
            this.Dispose(false);
        }
        #endregion IDisposable
    }
}
