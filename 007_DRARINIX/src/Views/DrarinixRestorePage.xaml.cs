/*
 * Handles the hardware back button for a restore page and releases its view model on teardown.
 * When this page is the only one on the navigation stack, back shows the view model's interrupt
 * dialog and is consumed; otherwise default back handling runs. Prism's Destroy runs a guarded
 * dispose that disposes the binding context once.
 */
using System;
using System.Linq;
using DRARINIX.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixRestorePage : ContentPage, IDestructible
    {
        private bool _disposed { get; set; }

        public DrarinixRestorePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The base handler runs only when the dialog was not shown.
            return CloseApplicationIfNeeded(BindingContext as DrarinixRestorePageViewModel, Navigation) ||
                   base.OnBackButtonPressed();
        }

        public static bool CloseApplicationIfNeeded(DrarinixRestorePageViewModel viewModel, INavigation navigation)
        {
            var pages = navigation.NavigationStack?.ToList();
            // Only a single-page stack counts; a null stack or any other count returns false.
            if (pages != null && pages.Count == 1)
            {
                viewModel.ShowInterruptDialog();

                return true;
            }

            return false;
        }

        public void Destroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set first, so a second Destroy or Dispose returns early.
            _disposed = true;

            if (disposing)
            {
                (BindingContext as IDisposable)?.Dispose();
            }
        }

        ~DrarinixRestorePage()
        {
            // Passes false so the binding context is not touched from the finalizer.
            Dispose(false);
        }
    }
}
