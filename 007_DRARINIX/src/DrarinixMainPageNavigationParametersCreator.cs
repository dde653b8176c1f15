/*
 * Chooses navigation parameters for a main-page item. Local folders go to a helper that builds
 * local-folder mail-list parameters, and every other item falls back to the base creator.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Main;
using DRARINIX.ViewModels;
using Prism.Navigation;

namespace DRARINIX
{
    public class DrarinixMainPageNavigationParametersCreator : MainPageNavigationParametersCreator
    {
        protected override NavigationParameters GetNavigationParameters(IList<IAccount> accounts, IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver, MainPageItemModel item)
        {
            // The null-conditional means an item without a folder skips this branch and uses the
            // base rule.
            if (item.Folder?.FolderType == BelriVo.Core.DataStore.FolderType.LocalFolder)
            {
                // The account is matched on the folder's AccountId. FirstOrDefault gives null when
                // nothing matches, and that null is passed to the helper as is.
                var account = accounts.FirstOrDefault(arg => arg.AccountId == item.Folder.AccountId);
                return DrarinixMailListTabbedPageViewModelHelper.GetLocalFolderMailListPageParameters(
                    folderDisplayResolver, account, item.Folder, accounts);
            }

            return base.GetNavigationParameters(accounts, folderDisplayResolver, filterDisplayResolver, item);
        }
    }
}
