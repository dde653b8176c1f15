/*
 * Hosts a web settings view, sending the back button into the web view's history before leaving
 * the page, and disposes the binding context once when Prism destroys the page.
 */
using System;
using DRARINIX.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixAddressPortabilitySettingPage : ContentPage, IDestructible
    {
        private bool _disposed { get; set; } = false;

        public DrarinixAddressPortabilitySettingPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // While the web view has history, back steps within it; returning true keeps the page
            // on screen.
            if (DrarinixAddressPortabilityWebSettingView.CanGoBack)
            {
                DrarinixAddressPortabilityWebSettingView.GoBack();
                return true;
            }

            return base.OnBackButtonPressed();
        }

        public void Destroy() => Dispose();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
            // The finalizer passes false, so it leaves the binding context alone.
            if (disposing)
            {
                (BindingContext as IDisposable)?.Dispose();
            }
        }

        ~DrarinixAddressPortabilitySettingPage()
        {
            Dispose(false);
        }
    }
}
