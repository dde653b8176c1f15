/*
 * Declares one async helper, ShowCrateAccountPageAsync, given navigation and dialog services.
 */
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public interface IAccountSettingsPageViewModelHelper
    {
        Task ShowCrateAccountPageAsync(INavigationService navigationService, IPageDialogService dialogService);
    }
}
