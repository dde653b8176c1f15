/*
 * A permissions page that disposes its binding context once when Prism destroys it, and that the
 * hardware back button cannot leave.
 */
namespace DRARINIX.Views
{
    using System;
    using Prism.Navigation;
    using Xamarin.Forms;

    public partial class RequestPermissionsPage : ContentPage, IDestructible
    {
        public RequestPermissionsPage()
        {
            this.InitializeComponent();
        }

        public void Destroy()
        {
            this.Dispose();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does nothing on this
            // page.
            return true;
        }

#region IDisposable Support

        private bool _disposed { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns any repeated Dispose call into a no-op.
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;

            if (disposing)
            {
                (this.BindingContext as IDisposable)?.Dispose();
            }
        }

        ~RequestPermissionsPage()
        {
            this.Dispose(false);
        }

#endregion IDisposable Support
    }
}
