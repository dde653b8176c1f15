/*
 * Web settings page that steps back through WebSettingView's history on back presses and disposes
 * a disposable binding context on Prism teardown.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    public partial class DrarinixWebSettingPage : ContentPage, IDestructible
    {
        public DrarinixWebSettingPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            if (WebSettingView.CanGoBack)
            {
                WebSettingView.GoBack();
                // Returning true consumes the press, so the page stays open.
                return true;
            }
            // With no history left, default back handling applies.
            return base.OnBackButtonPressed();
        }

        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
