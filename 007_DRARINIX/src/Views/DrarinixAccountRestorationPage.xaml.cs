/*
 * Page whose teardown, whether started by Prism's Destroy, a direct Dispose call or the finalizer,
 * disposes its binding context once, and only if that context implements IDisposable.
 */
using System;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Xamarin.Forms;

namespace DRARINIX.Views
{
    public  partial class DrarinixAccountRestorationPage : Xamarin.Forms.ContentPage, Prism.Navigation.IDestructible
    {
        bool _disposed { get; set; } = false;

        public DrarinixAccountRestorationPage()
        {
            InitializeComponent();
        }

        public void Destroy()
        {
            this.Dispose();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        #region IDispose

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing">Disposeメソッドから呼び出された際には true がセットされる</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed) return;

            // Set before anything is disposed, so a second Destroy or Dispose call returns early
            // at the check above.
            this._disposed = true;

            // The finalizer passes false and skips the binding context, because that object may
            // already have been finalized.
            if (disposing)
            {
                (this.BindingContext as System.IDisposable)?.Dispose();
            }
        }

        ~DrarinixAccountRestorationPage()
        {
            Dispose(false);
        }
        #endregion // IDispose
    }
}
