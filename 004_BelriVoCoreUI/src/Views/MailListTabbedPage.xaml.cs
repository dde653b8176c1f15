using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Reactive.Bindings;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailListTabbedPage : TabbedPage, INavigationAware, INavigateUpHandler, IPageChangedHandler, IDestructible
	{
	    private const string LOG_TAG = nameof(MailListTabbedPage);
		private bool _disposed { get; set; } = false;
        
        public MailListTabbedPage ()
		{
			InitializeComponent ();
            InitializeChildPages();
        }

	    private void InitializeChildPages()
	    {
	        // Each tab gets a reference to the other, so either page can reach its sibling.
	        MailGroupPage.SiblingPage = MailListPage;
	        MailListPage.SiblingPage = MailGroupPage;
	    }

	    public void Destroy()
	    {
	        Dispose();
	    }
        
	    public void Dispose()
	    {
	        Dispose(true);
	        // After an explicit dispose, the finalizer does not run Dispose(false) again.
	        GC.SuppressFinalize(this);
	    }
	    
	    /// <summary>
	    /// Repeated calls do nothing after the first, so Destroy after an explicit Dispose from
	    /// back or up handling is harmless.
	    /// </summary>
	    protected virtual void Dispose(bool disposing)
	    {
	        if (_disposed)
	            return;
	 
	        // Set before disposing the children, so a nested call cannot dispose them twice.
	        _disposed = true;
 
	        if (disposing)
	        {
	            // The idea here is that Dispose(Boolean) knows whether it is
	            // being called to do explicit cleanup (the Boolean is true)
	            // versus being called due to a garbage collection (the Boolean
	            // is false). This distinction is useful because, when being
	            // disposed explicitly, you should dispose all of the references
	            // you hold.
	            foreach (var page in this.Children)
	            {
	                (page as IDisposable)?.Dispose();
	            }
	        }
	    }
 
	    ~MailListTabbedPage()
	    {
	        // If you get a crash here, you undoubtedly violated
	        // the rules for finalizable classes. You should *not*
	        // reference any other .NET objects from within here.
	        // Because finalizers run nondeterministically, those
	        // other objects may have themselves been finalized,
	        // and thus your references to them are no longer valid.
	        Dispose(false);
	    }

	    public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Hard cast: any other BindingContext type throws here instead of silently skipping
            // the setup.
            var viewModel = (MailListTabbedPageViewModel)BindingContext;

            if (viewModel.IsMailGroupMode(parameters))
            {
                SwitchToMailGroupPage();
            }
            else
            {
                SwitchToMailListPage();
            }
            
            // This is done by observing each child models BindingContext.
            // As Xamarin.Forms.TabbedPage dynamically decides the visibility of its child models,
            // I cannot bind the Title's of the its child models to its Title.
            // To solve this issue, I intercept the Title's of the its child models.
            foreach (var page in Children)
            {
                if ((page?.BindingContext as IMultipleSelection) != null)
                {
                    ((IMultipleSelection)page.BindingContext).Title.PropertyChanged +=
                        (sender, e) =>
                        {
                            // Assumes each Title is a ReactiveProperty<string>; another type
                            // throws inside the handler.
                            viewModel.Title.Value = ((ReactiveProperty<string>) sender).Value;
                        };
                }
            }
        }

	    public void OnNavigatedFrom(NavigationParameters parameters)
	    {
	        // Only the tab on screen is told it was left; the hidden tab gets no call.
	        PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(CurrentPage, obj=> obj.OnNavigatedFrom(parameters));
	    }

	    public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public void OnPageAppeared()
	    {
            ((MailListTabbedPageViewModel)BindingContext).GetIsNavigateFromNotification();
	    }

	    public void OnPageDisappeared()
	    {
	    }
        
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            var viewModel = BindingContext as MailListTabbedPageViewModel;
            // Both flags are written on every change, so they stay mutually exclusive while a
            // child tab is current.
            viewModel?.UpdateIsMailGroupMode(MailGroupPage == CurrentPage);
            viewModel?.UpdateIsMailListMode(MailListPage == CurrentPage);

            // Selection mode is ended on every tab, not only the one being left.
            foreach (var page in Children)
            {
                (page?.BindingContext as IMultipleSelection)?.FinishSelectionMode();
            }
        }

	    protected override bool OnBackButtonPressed()
	    {
	        var currentModel = CurrentPage?.BindingContext as IMultipleSelection;
	        // An active selection consumes the back press; navigation happens only on a later
	        // press.
	        if (currentModel?.IsSelectionMode.Value == true)
	        {
	            currentModel.FinishSelectionMode();
	            return true;
	        }

	        var viewModel = BindingContext as MailListTabbedPageViewModel;
	        if (viewModel?.GetIsNavigateFromNotification() == true)
            {
                // 通知から表示した場合なので画面遷移をスタックしておく.
                // スタック状態を保持するためにBackを使用.
                var stack = Navigation.NavigationStack?.ToList();
                if (stack != null && stack.Any())
                {
                    stack.Remove(stack.Last());
                }

                if (viewModel.GetIsOpenByNotification())
	            {
	                // Open from the notification on the background.
                    viewModel.CloseCurrentPage();
                }
	            else
	            {
                    // Open from the notification on the foreground(the application is startuping).
                    viewModel.NavigateToUpperPage("MainPage", null);
                    // Disposed here because this path leaves the page without the normal back
                    // handling.
                    Dispose();
	            }

                return true;
            }

	        // Neither selection mode nor notification entry applies, so default back behaviour
	        // runs.
	        return base.OnBackButtonPressed();
        }

	    public void SwitchToMailGroupPage()
	    {
	        CurrentPage = MailGroupPage;
	    }

	    public void SwitchToMailListPage()
	    {
	        CurrentPage = MailListPage;
	    }

        public bool OnNavigateUpButtonPressed()
	    {
	        var viewModel = BindingContext as MailListTabbedPageViewModel;
	        // Up from a notification always goes to the main screen, skipping the selection check.
	        if (viewModel?.GetIsNavigateFromNotification() == true)
	        {
	            viewModel.NavigateToUpperPage("MainPage", null);
                Dispose();
                return true;
	        }

            // Otherwise up behaves exactly like back, including ending selection mode.
            return OnBackButtonPressed();
        }
	}
}
