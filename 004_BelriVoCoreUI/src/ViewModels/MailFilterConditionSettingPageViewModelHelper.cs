/*
 * Navigates to the mail filter condition setting page, using the view's type name as the target,
 * with animation, and passes on any parameters given; it returns the navigation service's own task
 * so a caller can await it.
 */
using System.Threading.Tasks;
using Prism.Navigation;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFilterConditionSettingPageViewModelHelper : IMailFilterConditionSettingPageViewModelHelper
    {
        public Task ShowMailFilterConditionSettingPageAsync(INavigationService           navigationService,
                                                            NavigationParameters navigationParameters = null)
        {
            return navigationService.NavigateAsync(nameof(Views.MailFilterConditionSettingPage),
                                                   navigationParameters,
                                                   animated : true);
        }
    }
}
