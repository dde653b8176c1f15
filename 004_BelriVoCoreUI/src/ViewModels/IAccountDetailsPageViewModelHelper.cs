/*
 * Declares an account details helper that is initialized with navigation and a model, returns a
 * bool from DispatchOnNavigatedTo, and handles disposal.
 */
using BelriVo.Core.UI.Models;
using Prism.Navigation;

namespace BelriVo.Core.UI.ViewModels
{
    public interface IAccountDetailsPageViewModelHelper
    {
        void Init(INavigationService navigationService, IAccountDetailsPageModel model);
        bool DispatchOnNavigatedTo(NavigationParameters parameters);
        void Dispose(bool disposing);
    }
}
