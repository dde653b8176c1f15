// Stand-in for Prism (Prism.Forms, Prism.Common): not the real library; calls on a page and its view model, and page teardown.
using System;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>Runs the action on the view and then on its BindingContext, for each that implements T.</summary>
        public static void InvokeViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
            {
                action(viewAsT);
            }
            if (view is BindableObject bindable && bindable.BindingContext is T viewModelAsT)
            {
                action(viewModelAsT);
            }
        }

        /// <summary>Destroys the page's child pages, then the page and its view model (IDestructible), then drops its BindingContext.</summary>
        public static void DestroyPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage masterDetail:
                    DestroyPage(masterDetail.Master);
                    DestroyPage(masterDetail.Detail);
                    break;
                case TabbedPage tabbed:
                    foreach (var child in tabbed.Children.Reverse())
                    {
                        DestroyPage(child);
                    }
                    break;
                case NavigationPage navigation:
                    foreach (var child in navigation.Navigation.NavigationStack.Reverse())
                    {
                        DestroyPage(child);
                    }
                    break;
            }
            if (page != null)
            {
                InvokeViewAndViewModelAction<IDestructible>(page, d => d.Destroy());
                page.BindingContext = null;
            }
        }

        /// <summary>The page on screen below the given page: a NavigationPage's top, a MasterDetailPage's Detail.</summary>
        public static Page GetOnNavigatedToTarget(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation when navigation.CurrentPage != null:
                    return GetOnNavigatedToTarget(navigation.CurrentPage);
                case MasterDetailPage masterDetail when masterDetail.Detail != null:
                    return GetOnNavigatedToTarget(masterDetail.Detail);
                default:
                    return page;
            }
        }

        /// <summary>The page the user sees: the top modal page if any, otherwise the main page, each followed down to its shown child.</summary>
        public static Page GetCurrentPage(Page mainPage) =>
            mainPage == null ? null : GetOnNavigatedToTarget(mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage);
    }
}
