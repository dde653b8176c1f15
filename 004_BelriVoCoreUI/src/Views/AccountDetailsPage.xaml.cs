/*
 * A compiled-XAML page that, when Prism destroys it through IDestructible, disposes its binding
 * context if that context implements IDisposable.
 */
using System;
using BelriVo.Core.UI.Behaviors;
using BelriVo.Core.UI.Converters;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetailsPage : ContentPage, IDestructible
    {
        public AccountDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null or non-disposable BindingContext makes the cast yield null, so nothing is
        /// disposed.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
