/*
 * Hosts a compiled-XAML page and, on Prism teardown, disposes its binding context when that
 * context is disposable.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DefaultNotificationSettingPage : ContentPage, IDestructible
	{
		public DefaultNotificationSettingPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Called through IDestructible; a null or non-IDisposable BindingContext yields null from
        /// the cast, so nothing is disposed.
        /// </summary>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
