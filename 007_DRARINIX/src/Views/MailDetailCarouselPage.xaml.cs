/*
 * Hosts the mail detail carousel page, handing back and navigate-up presses to static helpers in
 * the shared UI library with the page's view model. When Prism destroys the page, it disposes the
 * binding context exactly once.
 */
using System;
using BelriVo.Core.UI;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Views;
using DRARINIX.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    public partial class MailDetailCarouselPage : ContentPage, IDestructible, INavigateUpHandler, IDisposable
    {
        private bool _disposed { get; set; }

        public MailDetailCarouselPage()
        {
            InitializeComponent();
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {
        }

        public void Destroy()
        {
            // Prism calls Destroy when the page leaves navigation, which routes into the single
            // disposal path.
            Dispose();
        }

        public bool OnNavigateUpButtonPressed()
        {
            // Short-circuits: the base back handling runs only when the shared helper returns
            // false.
            return BelriVo.Core.UI.Views.MailDetailCarouselPage.OnNavigateUpButtonPressed(BindingContext as MailDetailCarouselPageViewModel) ||
                base.OnBackButtonPressed();
        }

        protected override bool OnBackButtonPressed()
        {
            return BelriVo.Core.UI.Views.MailDetailCarouselPage.OnBackButtonPressed(BindingContext as MailDetailCarouselPageViewModel, Navigation) ||
                   base.OnBackButtonPressed();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Destroy or Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The view model is disposed only on explicit disposal, never from the finalizer.
            if (disposing)
            {
                (BindingContext as IDisposable)?.Dispose();
            }
        }

        ~MailDetailCarouselPage()
        {
            Dispose(false);
        }

        #endregion
    }
}
