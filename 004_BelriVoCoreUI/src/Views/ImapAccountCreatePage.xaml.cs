/*
 * Page whose XAML is compiled and which disposes its binding context when it is destroyed.
 */
using System;
using Prism.Navigation;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImapAccountCreatePage : ContentPage, IDestructible
	{
		public ImapAccountCreatePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null or non-disposable BindingContext casts to null, so nothing is disposed.
		/// </summary>
		public void Destroy()
		{
			(BindingContext as IDisposable)?.Dispose();
		}
	}
}
