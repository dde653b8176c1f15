/*
 * Routes the hardware back button into the embedded web view's history while no confirmation
 * overlay is showing, and disposes the binding context when the page is destroyed.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;

namespace DRARINIX.Views
{
    public partial class DrarinixCreateAccountPage : ContentPage, IDestructible
    {
        public DrarinixCreateAccountPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the binding context isn't IDisposable.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }

        protected override bool OnBackButtonPressed()
        {
            // Consumes the press only if both confirmation containers are hidden and the web view
            // has history; otherwise the default back handling runs.
            if (!this.AddressConfirmationContainer.IsVisible &&
                !this.ErrorConfirmationContainer.IsVisible &&
                this.WebSettingView.CanGoBack)
            {
                this.WebSettingView.GoBack();

                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
