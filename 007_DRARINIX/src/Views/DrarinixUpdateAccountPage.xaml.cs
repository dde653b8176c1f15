/*
 * Account-update page that loads its XAML layout and takes part in Prism's page teardown.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    public partial class DrarinixUpdateAccountPage : ContentPage, IDestructible
    {
        public DrarinixUpdateAccountPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the binding context only if it implements IDisposable; otherwise does nothing.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
