/*
 * Declares an async call that shows the filter condition page; its navigation parameters default
 * to null.
 */
using System.Threading.Tasks;
using Prism.Navigation;

using Prism.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public interface IMailFilterConditionSettingPageViewModelHelper
    {
        Task ShowMailFilterConditionSettingPageAsync(INavigationService navigationService, NavigationParameters navigationParameters = null);
    }
}
