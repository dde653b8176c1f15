/*
 * Default for showing the account creation page: it does nothing with either service and returns
 * an already completed task, and the method is virtual so a subclass can supply real navigation.
 */
using System.Threading.Tasks;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Prism.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountSettingsPageViewModelHelper : IAccountSettingsPageViewModelHelper
    {
        private const string TAG = nameof(AccountSettingsPageViewModelHelper);

        public virtual Task ShowCrateAccountPageAsync(INavigationService navigationService, IPageDialogService dialogService)
        {
            return Task.CompletedTask;
        }
    }
}
