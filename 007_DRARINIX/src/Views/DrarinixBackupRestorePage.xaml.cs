/*
 * Xamarin.Forms page that, when Prism destroys it, disposes its binding context if that context is
 * disposable.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixBackupRestorePage : ContentPage, Prism.Navigation.IDestructible
    {
        public DrarinixBackupRestorePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null or non-disposable BindingContext makes the as-cast yield null, so nothing is
        /// disposed.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as System.IDisposable)?.Dispose();
        }
    }
}
