/*
 * Page that, when Prism calls Destroy, disposes its binding context if that context implements
 * IDisposable, and otherwise does nothing.
 */
using System;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Xamarin.Forms;

namespace DRARINIX.Views
{
    public  partial class DrarinixAccountSettingPage : Xamarin.Forms.ContentPage, Prism.Navigation.IDestructible
    {
        public DrarinixAccountSettingPage()
        {
            InitializeComponent();
        }

        public void Destroy()
        {
            (this.BindingContext as System.IDisposable)?.Dispose();
        }
    }
}
