/*
 * Code-behind for a drawer shown as the master of a MasterDetailPage. Tapping a list item passes
 * the item and the current detail page's navigation service to the view model, and the drawer
 * closes when the page change succeeds. Prism's Destroy disposes the page once, which disposes the
 * view model and clears its content.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerPage : IDestructible
    {
        bool _disposed { get; set; }

        public DrawerPage()
        {
            InitializeComponent();
        }

        async void ListItemTapped(object sender, ItemTappedEventArgs e)
        {
            var master = Parent as MasterDetailPage;
            // Null when the detail isn't a NavigationPage or its current page's binding context
            // lacks the provider interface; passed on as null.
            var navService = ((master?.Detail as NavigationPage)?.CurrentPage?.BindingContext as INavigationServiceProvider)?.GetNavigationService();

            if (master != null && BindingContext is DrawerPageViewModel vm)
            {
                var result = await vm.PageChangeAsync(navService, e.Item as DrawerItem);
                // A false result leaves the drawer open.
                master.IsPresented = !result;
            }
        }

        public void Destroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the view model is disposed at most once.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The finalizer passes false, so that path only sets the flag.
            if (disposing)
            {
                // free managed resources
                (BindingContext as IDisposable)?.Dispose();
                this.Content = null;
            }
        }

        ~DrawerPage()
        {
            Dispose(false);
        }
    }
}
