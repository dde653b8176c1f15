/*
 * Builds a compiled XAML page that disposes its binding context when Prism destroys the page.
 */
using System;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Debug.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugSystemInfoPage : ContentPage, IDestructible
    {
        public DebugSystemInfoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null or non-disposable binding context is skipped.
        /// </summary>
        public void Destroy()
        {
            (this.BindingContext as IDisposable)?.Dispose();
        }
    }
}
