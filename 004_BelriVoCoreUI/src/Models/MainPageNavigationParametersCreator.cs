/*
 * Turns main-page selections into navigation targets: a tapped item, a folder, a group's settings
 * button, or the composer. Each lookup takes the matching account from the supplied list by
 * account id. It returns null when the account, folder or filter is missing, or when the group
 * type has no destination, so callers must check for null. Folder and filter items lead to the
 * tabbed mail list page through GetNavigationParameters, which subclasses may override. The
 * create-folder item yields a dialog with no page name.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Models.MailListTabbed;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public class MainPageNavigationParametersCreator
    {
        public MainPageNavigationParametersCreator()
        {
        }

        /// <summary>
        /// Create-folder items go to the folder-creation dialog. Every other item is treated as a
        /// folder or filter entry for the tabbed list.
        /// </summary>
        public MainPageNavigationParameters GetMainPageNavigationParameters(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver,
            IFilterDisplayResolver filterDisplayResolver, MainPageItemModel item)
        {
            if (item is CreateFolderItemModel createFolderModel)
            {
                return GetMainPageNavigationParametersForCreateFolder(accounts, createFolderModel);
            }

            return GetMainPageNavigationParametersForOtherFolder(accounts, folderDisplayResolver, filterDisplayResolver, item);
        }

        /// <summary>
        /// Opens the settings page of a single folder, passing its folder id and owning account. A
        /// null folder, or no account whose AccountId matches, gives null.
        /// </summary>
        public MainPageNavigationParameters GetMainPageNavigationParameters(IEnumerable<IAccount> accounts, DataStore.IFolder folder)
        {
            if (folder == null)
            {
                return null;
            }

            var account = accounts.FirstOrDefault(a => (a.AccountId == folder.AccountId));
            if (account == null)
            {
                return null;
            }

            var parameter = new NavigationParameters()
                .SetFolderId(folder.FolderId)
                .SetAccount(account);
            var page = "MailFolderSettingsPage";
            return new MainPageNavigationParameters(parameter, page, MainPageNavigationParameters.TransitionType.Page);
        }

        /// <summary>
        /// Only Filter and UserFolder groups have a destination. Filter opens the filter list with
        /// empty parameters, and UserFolder opens that account's folder list. AccountHeader and any
        /// other type return null.
        /// </summary>
        public MainPageNavigationParameters GetMainPageNavigationParameters(IEnumerable<IAccount> accounts, MainPageGroupDisplayModel model)
        {
            MainPageNavigationParameters parameters = null;
            switch (model.GroupType)
            {
                case MainPageGroupType.Filter:
                    parameters = new MainPageNavigationParameters(new NavigationParameters(),
                        "MailFilterListPage",
                        MainPageNavigationParameters.TransitionType.Page);
                    break;
                case MainPageGroupType.UserFolder:
                    parameters = GetFolderSettingPageNavigationParameters(accounts, model);
                    break;
                case MainPageGroupType.AccountHeader:
                default:
                    parameters = null;
                    break;
            }
            return parameters;
        }

        MainPageNavigationParameters GetMainPageNavigationParametersForCreateFolder(IEnumerable<IAccount> accounts, CreateFolderItemModel item)
        {
            // Matches on item.Account.AccountId and passes on the instance from the supplied list,
            // not item.Account itself.
            var account = accounts.FirstOrDefault(a => (a.AccountId == item.Account.AccountId));
            if (account is null)
            {
                return null;
            }

            // No destination page name is set. Only the account, a null folder id and the Dialog
            // transition type describe this result.
            return new MainPageNavigationParameters(new NavigationParameters().SetAccount(account).SetFolderId(null), null, MainPageNavigationParameters.TransitionType.Dialog);
        }

        MainPageNavigationParameters GetFolderSettingPageNavigationParameters(IEnumerable<IAccount> accounts, MainPageGroupDisplayModel model)
        {
            // The group's AccountId selects the account. With no match, no folder list page is
            // offered.
            var account = accounts.FirstOrDefault(a => (a.AccountId == model.AccountId));
            if (account is null)
            {
                return null;
            }

            var parameter = new NavigationParameters();
            parameter.SetAccount(account);
            var page = "MailFolderListPage";
            return new MainPageNavigationParameters(parameter, page, MainPageNavigationParameters.TransitionType.Page);
        }

        /// <summary>
        /// Wraps the parameters in a page transition to MailListTabbedPage. A null from
        /// GetNavigationParameters, such as a filter item without a filter, is passed on as null.
        /// </summary>
        MainPageNavigationParameters GetMainPageNavigationParametersForOtherFolder(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver, MainPageItemModel item)
        {
            var parameter = GetNavigationParameters(accounts, folderDisplayResolver, filterDisplayResolver, item);
            if (parameter is null)
            {
                return null;
            }

            return new MainPageNavigationParameters(parameter, "MailListTabbedPage", MainPageNavigationParameters.TransitionType.Page);
        }

        /// <summary>
        /// Branches on IsFilter. Non-filter items use item.Folder, and if no account matches the
        /// folder's AccountId, FirstOrDefault passes null to the helper.
        /// </summary>
        protected virtual NavigationParameters GetNavigationParameters(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver, MainPageItemModel item)
        {
            NavigationParameters parameters;
            if(item.IsFilter)
            {
                parameters = GetNavigationParameterForFilterItem(item, accounts, filterDisplayResolver);
            }
            else
            {
                parameters = MailListTabbedPageViewModelHelper.GetMailListPageParameters(accounts.FirstOrDefault(arg => arg.AccountId == item.Folder.AccountId),
                                                                                         item.Folder,
                                                                                         folderDisplayResolver,
                                                                                         false,
                                                                                         false);
            }
            return parameters;
        }

        /// <summary>
        /// Returns null when the item has no filter. Otherwise it registers three accessors for the
        /// list, group and tabbed page models, all built from the same filter and resolver. Only
        /// the tabbed accessor receives the account list.
        /// </summary>
        NavigationParameters GetNavigationParameterForFilterItem(MainPageItemModel itemModel, IList<IAccount> accountList, IFilterDisplayResolver filterDisplayResolver)
        {
            if (itemModel.Filter is null)
            {
                return null;
            }
            var parameters = new NavigationParameters();
            var listAccessor = new FilterMailListPageModelAccessor(itemModel.Filter, filterDisplayResolver);
            parameters.SetMailListPageModelAccessor(listAccessor);
            parameters.SetMailGroupPageModelAccessor(new FilterMailGroupPageModelAccessor(itemModel.Filter, filterDisplayResolver));
            parameters.SetMailListTabbedPageModelAccessor(new FilterMailListTabbedPageModelAccessor(accountList, itemModel.Filter, filterDisplayResolver));
            return parameters;
        }

        /// <summary>
        /// The composer opens as a page with empty parameters and needs no account lookup.
        /// </summary>
        public MainPageNavigationParameters GetComposerParameter()
        {
            var page = "MailComposerPage";
            return new MainPageNavigationParameters(new NavigationParameters(), page, MainPageNavigationParameters.TransitionType.Page);
        }
    }
}
