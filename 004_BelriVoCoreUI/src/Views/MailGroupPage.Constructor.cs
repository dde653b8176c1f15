/*
 * Builds the page from its compiled XAML, and hands any loading failure to Debug.Log so that
 * constructing the page does not throw.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.UIExtensions;
using BelriVo.Core.ViewModels;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailGroupPage : ContentPage  , Prism.Navigation.IDestructible , INavigateUpHandler, IPageChangedHandler, IDisposable, ITabbedPageChild, INavigationAware
    {
        public MailGroupPage ()
		{
            try
            {
                InitializeComponent();
            }
            catch (Exception exc)
            {
                // Construction still finishes after this, so the page can exist with partly built
                // content.
                Debug.Log(exc);
            }
        }

    }
}
