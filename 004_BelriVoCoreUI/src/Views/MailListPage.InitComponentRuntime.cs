/*
 * Builds the page's visual tree from its markup at runtime, then stores three named elements in
 * fields for the rest of the page to use.
 */
using BelriVo.Core.UI.Utility;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	public partial class MailListPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler, IDisposable, ITabbedPageChild, INavigationAware, INavigatedAware, INavigatingAware
	{
		private void __InitComponentRuntime ()
		{
			// This must run first, because the named elements only exist once the markup has been
			// loaded.
			this.LoadFromXaml (typeof(MailListPage));
			mailListPage = (global::Xamarin.Forms.ContentPage)this.FindByName ("mailListPage");
			// The explicit cast throws if the element with this name is of another type.
			MailListView = (global::BelriVo.Core.UI.CustomViews.CustomListView)this.FindByName ("MailListView");
			SearchResultNotFoundView = (global::Xamarin.Forms.StackLayout)this.FindByName ("SearchResultNotFoundView");
		}
	}
}
