/*
 * A page that builds its XAML-defined layout when constructed and, when Prism destroys it,
 * disposes its binding context.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace DRARINIX.Debug.Views
{
    /// <summary>
    /// デバッグ用のPushを送信するページ
    /// </summary>
    public partial class DebugPushSenderPage : ContentPage, IDestructible
    {
        public DebugPushSenderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the binding context is null or not IDisposable, the cast gives null and nothing is
        /// disposed.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as System.IDisposable)?.Dispose();
        }

    }
}
