/*
 * Declares a getter that returns a Prism INavigationService.
 */
using Prism.Navigation;

namespace BelriVo.Core.UI.ViewModels
{
    public interface INavigationServiceProvider
    {
        INavigationService GetNavigationService();
    }
}
