/*
 * Routes the account type a user picks on the account creation screen to the page that handles it.
 * The class extends the shared account creation view model and overrides only the item action.
 * Types it does not recognise fall back to the base behaviour.
 */
using BelriVo.Core.UI;
using BelriVo.Core.UI.Models;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;

namespace DRARINIX.ViewModels
{
    public class AccountCreatePageViewModel : BelriVo.Core.UI.ViewModels.AccountCreatePageViewModel
    {
        public AccountCreatePageViewModel(
            INavigationService navigationService,
            INavigationHandler navigationHandler,
            IPageDialogService dialogService,
            IAccountCreatePageModel model) : base(
            navigationService, 
            navigationHandler, 
            dialogService,
            model)
        {
        }

        /// <summary>
        /// Matches the item's Type string exactly. The three listed auto/production types share the
        /// account setting page, and "Mimap" opens its own creation page. In both cases
        /// item.Parameter is passed on as the navigation parameters. Any other type, including a
        /// null Type, goes to the base implementation.
        /// </summary>
        protected async override Task ExecuteItem(AccountItemModel item)
        {
            switch (item.Type)
            {
                case "DrarinixAutoProduction":
                case "DrarinixAutoDevelopment":
                case "MimapProduction":
                    await GetNavigationService().NavigateAsync("DrarinixAccountSettingPage", item.Parameter);
                    break;
                case "Mimap":
                    await GetNavigationService().NavigateAsync("MimapAccountCreatePage", item.Parameter);
                    break;
                default:
                    await base.ExecuteItem(item);
                    break;
            }
        }
    }
}
