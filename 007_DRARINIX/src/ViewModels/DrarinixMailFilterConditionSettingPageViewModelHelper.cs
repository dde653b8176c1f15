/*
 * Navigates to the "DrarinixMailFilterConditionSettingPage" route with animation, passing the
 * caller's navigation parameters as given, null by default, for callers of the shared helper
 * interface.
 */
using System.Threading.Tasks;
using Prism.Navigation;
using BelriVo.Core.UI.ViewModels;

namespace DRARINIX.ViewModels
{
    public class DrarinixMailFilterConditionSettingPageViewModelHelper : IMailFilterConditionSettingPageViewModelHelper
    {
        public Task ShowMailFilterConditionSettingPageAsync(INavigationService navigationService, NavigationParameters navigationParameters = null)
        {
            return navigationService.NavigateAsync("DrarinixMailFilterConditionSettingPage", navigationParameters, animated: true);
        }
    }
}
