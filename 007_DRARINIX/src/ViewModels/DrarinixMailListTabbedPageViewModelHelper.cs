/*
 * Builds navigation parameters for opening a local folder in the tabbed mail list page. Three
 * model accessors are created from the same folder display resolver: one for the mail list page,
 * one for the mail group page and one for the tabbed page. Each is attached to a single
 * NavigationParameters object through its extension setter, so the receiving pages can get their
 * models from it.
 */
using System.Collections.Generic;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Models.MailListTabbed;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using DRARINIX.Models.MailGroup;
using DRARINIX.Models.MailList;
using MailListPageViewModel = BelriVo.Core.UI.ViewModels.MailListPageViewModel;

namespace DRARINIX.ViewModels
{
    public class DrarinixMailListTabbedPageViewModelHelper : MailListTabbedPageViewModelHelper
    {
        public static NavigationParameters GetLocalFolderMailListPageParameters(IFolderDisplayResolver folderDisplayResolver,
            IAccount account,
            IFolder folder,
            IList<IAccount> accountList)
        {
            var navigationParameters = new NavigationParameters();

            // メール一覧ページModelアクセサーをセットする.
           var mailListPageModelAccessor = new LocalFolderMailListPageModelAccessor(folderDisplayResolver, accountList);
            navigationParameters.SetMailListPageModelAccessor(mailListPageModelAccessor);

            // メールグループ一覧ページModelアクセサをセットする
            var mailGroupPageModelAccessor = new LocalFolderMailGroupPageModelAccessor(accountList, folderDisplayResolver, folder.IsMailGroupMode);
            navigationParameters.SetMailGroupPageModelAccessor(mailGroupPageModelAccessor);

            // タブ式スクロールページModelアクセサーをセットする.
            var tabbedPageModelAccessor = new DefaultMailListTabbedPageModelAccessor(account, folder, folderDisplayResolver);
            navigationParameters.SetMailListTabbedPageModelAccessor(tabbedPageModelAccessor);

            return navigationParameters;
        }
    }
}
