/*
 * A Xamarin.Forms page that, when Prism destroys it during navigation, disposes its binding
 * context if that object is disposable.
 */
namespace DRARINIX.Views
{
    using System;
    using Prism.Navigation;
    using Xamarin.Forms;

    public partial class MimapAccountCreatePage : ContentPage, IDestructible
    {
        public MimapAccountCreatePage()
        {
            this.InitializeComponent();
        }

        public void Destroy()
        {
            (this.BindingContext as IDisposable)?.Dispose();
        }
    }
}
