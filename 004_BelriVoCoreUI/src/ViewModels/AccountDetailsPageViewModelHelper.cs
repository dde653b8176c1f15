/*
 * Keeps the navigation service and page model passed to Init in its properties and does nothing
 * else: DispatchOnNavigatedTo returns false for any parameters and Dispose is empty, with every
 * member virtual so a subclass can replace it.
 */
using BelriVo.Core.UI.Models;
using Prism.Navigation;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountDetailsPageViewModelHelper : IAccountDetailsPageViewModelHelper
    {
        private const string TAG = nameof(AccountDetailsPageViewModelHelper);

        public INavigationService NavigationService { get; private set; }
        public IAccountDetailsPageModel Model        { get; private set; }

        public virtual void Init(INavigationService navigationService, IAccountDetailsPageModel model)
        {
            NavigationService = navigationService;
            Model = model;
        }

        public virtual bool DispatchOnNavigatedTo(NavigationParameters parameters)
        {
            return false;
        }

        public virtual void Dispose(bool disposing)
        {
        }
    }
}
