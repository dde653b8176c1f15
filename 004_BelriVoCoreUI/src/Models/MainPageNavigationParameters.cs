/*
 * Bundles what the main page needs to navigate: the Prism parameters, the destination page name,
 * and whether the target opens as a dialog or as a page.
 */
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public class MainPageNavigationParameters
    {
        public enum TransitionType
        {
            Dialog,
            Page,
        }

        public NavigationParameters Parameters { get; }
        public string DestinationPageName { get; }
        public TransitionType Type { get; }

        public MainPageNavigationParameters(NavigationParameters parameters, string destination, TransitionType transitionType)
        {
            Parameters = parameters;
            DestinationPageName = destination;
            Type = transitionType;
        }
    }
}
