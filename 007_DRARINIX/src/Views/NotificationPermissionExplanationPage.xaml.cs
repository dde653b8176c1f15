/*
 * A page that connects Prism's Destroy hook to the standard dispose pattern, so removing the page
 * disposes its binding context at most once.
 */
namespace DRARINIX.Views
{
    using System;
    using BelriVo.Core.UI.Views;
    using Prism.Navigation;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPermissionExplanationPage : ContentPage, IDestructible
    {
        public NotificationPermissionExplanationPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Prism calls this when the page leaves the navigation stack; going through Dispose lets
        /// the flag stop a second disposal.
        /// </summary>
        public void Destroy()
        {
            this.Dispose();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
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
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;

            // The binding context is touched only on explicit disposal, because other managed
            // objects may already be collected when the finalizer runs.
            if (disposing)
            {
                (this.BindingContext as IDisposable)?.Dispose();
            }
        }

        ~NotificationPermissionExplanationPage()
        {
            this.Dispose(false);
        }

#endregion IDisposable Support
    }
}
