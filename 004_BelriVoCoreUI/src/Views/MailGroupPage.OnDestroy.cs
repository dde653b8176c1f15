/*
 * Builds the mail group page from compiled XAML and, when Prism destroys the page, disposes its
 * view model.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using BelriVo.Core.Data;
using BelriVo.Core.UI.ViewModels;

using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailGroupPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler, IDisposable, ITabbedPageChild, INavigationAware, INavigatedAware, INavigatingAware
	{
		public MailGroupPage ()
		{
			// Controls declared in the page's XAML exist only after this call.
			InitializeComponent ();
		}

		public void OnDestroy()
		{
			ViewModel.Dispose();
		}
	}
}
