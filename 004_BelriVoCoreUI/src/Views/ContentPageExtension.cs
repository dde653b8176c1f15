/*
 * Forwards Prism navigation callbacks from a ContentPage to its binding context, calling each only
 * when the view model implements the matching interface.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    /// <summary>
    /// Provides extension to <see cref="ContentPage"/> to support prism navigation aware view model callbacks
    /// </summary>
    public static class ContentPageExtension
    {
        public static void InvokeViewModelOnNavigatingTo(this ContentPage page, NavigationParameters parameters)
        {
            // A null or non-matching binding context fails the pattern match, so the call is
            // silently skipped.
            if (page.BindingContext is INavigatingAware aware)
                aware.OnNavigatingTo(parameters);
        }
        public static void InvokeViewModelOnNavigatedTo(this ContentPage page, NavigationParameters parameters)
        {
            if (page.BindingContext is INavigatedAware aware)
                aware.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Shares the INavigatedAware check with OnNavigatedTo, so a view model receives both
        /// callbacks or neither.
        /// </summary>
        public static void InvokeViewModelOnNavigatedFrom(this ContentPage page, NavigationParameters parameters)
        {
            if (page.BindingContext is INavigatedAware aware)
                aware.OnNavigatedFrom(parameters);
        }
    }
}
