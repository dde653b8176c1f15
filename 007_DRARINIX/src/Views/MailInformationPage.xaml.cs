namespace DRARINIX.Views
{
    using System;
    using Prism.Navigation;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailInformationPage : ContentPage, IDestructible
    {
        private bool _disposed { get; set; }

        public MailInformationPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the view model once, when Prism removes the page.
        /// </summary>
        public void Destroy()
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
            (this.BindingContext as IDisposable)?.Dispose();
        }
    }
}
