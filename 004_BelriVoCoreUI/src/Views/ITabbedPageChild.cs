/*
 * Declares a Prism-aware tabbed child linked to a settable sibling page, with sibling
 * navigating-to, navigated-to and navigated-from callbacks.
 */
using Prism.Navigation;

namespace BelriVo.Core.UI.Views
{
    public interface ITabbedPageChild : INavigationAware, INavigatedAware, INavigatingAware
    {
        ITabbedPageChild SiblingPage { get; set; }

        void OnSiblingNavigatingTo(NavigationParameters parameters);

        void OnSiblingNavigatedTo(NavigationParameters parameters);

        void OnSiblingNavigatedFrom(NavigationParameters parameters);
    }
}
