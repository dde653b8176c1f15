/*
 * A user-folder group operator limited to the primary account. The folder-settings button gets its
 * title only for the primary account and an empty title otherwise. The create-folder entry needs
 * both the base rule and primary status. The title is set after base Init and again after each
 * base UpdateAccount, so it follows account changes.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Main;
using BelriVo.Core.UI.Resources;
using Plugin.Permissions.Abstractions;
using System.Collections.Generic;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Extensions;
using Prism.Behaviors;

namespace DRARINIX
{
    public class DrarinixUserFolderOperator : UserFolderOperator
    {
        public DrarinixUserFolderOperator(
            CommonDataStore dataStore,
            AccountManager accountManager,
            IAccount account,
            IFolderDisplayResolver folderDisplayResolver,
            IFilterDisplayResolver filterDisplayResolver,
            BelriVo.Core.UI.Models.MainPageGroupType? parentGroupType = null)
            : base(dataStore, accountManager, account, folderDisplayResolver, filterDisplayResolver, parentGroupType)
        {
        }

        public override void Init()
        {
            base.Init();

            // This runs after base.Init, so the value replaces whatever the base assigned. The
            // empty string is used for non-primary accounts.
            SettingsButtonTitle.Value = AccountManager.IsPrimaryAccount(Account)
                ? AppResources.FolderSettingsButton
                : "";
        }
        
        protected override bool NeedToAddCreateFolder(IEnumerable<MainPageGroupModel> allGroupModels)
        {
            // Adds the primary-account condition to the base rule, so a non-primary account never
            // gets a create-folder entry.
            return base.NeedToAddCreateFolder(allGroupModels)
                && AccountManager.IsPrimaryAccount(Account);
        }

        public override void UpdateAccount(IAccount account)
        {
            base.UpdateAccount(account);

            // Reads the Account property after the base update rather than the account argument.
            SettingsButtonTitle.Value = AccountManager.IsPrimaryAccount(Account)
                ? AppResources.FolderSettingsButton
                : "";
        }
    }
}
