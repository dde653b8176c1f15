/*
 * Builds the operators behind each main-page group and orders the resulting groups. Each Create
 * method constructs its operator and calls Init before returning it. The header, filter and
 * local-box operators receive IsSingleAccount as a delegate, so they recount accounts each time
 * they update their titles. Sort ranks groups by type and pushes archive-protocol groups below the
 * rest, then clusters child groups under their parent identifier. User groups are added only for
 * the primary account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Main;
using DRARINIX.Extensions;

namespace DRARINIX
{
    public class DrarinixMainPageItemController : MainPageItemController
    {
        protected override AccountHeaderOperator CreateAccountHeaderOperator(IAccount account)
        {
            var accountHeaderOperator = new DrarinixAccountHeaderOperator(
                DataStore, AccountManager, account, FolderDisplayResolver, FilterDisplayResolver, IsSingleAccount);
            accountHeaderOperator.Init();

            return accountHeaderOperator;
        }

        protected override UserFolderOperator CreateUserFolderOperator(IAccount account, MainPageGroupType? parentGroupType = null)
        {
            var userFolderOperator = new DrarinixUserFolderOperator(
                DataStore, AccountManager, account, FolderDisplayResolver, FilterDisplayResolver, parentGroupType);
            userFolderOperator.Init();

            return userFolderOperator;
        }

        protected override FilterOperator CreateFilterOperator()
        {
            var filterOperator = new DrarinixFilterOperator(
                DataStore, FolderDisplayResolver, FilterDisplayResolver, IsSingleAccount);
            filterOperator.Init();

            return filterOperator;
        }

        protected override LocalBoxOperator CreateLocalBoxOperator()
        {
            var localBox = new DrarinixLocalBoxOperator(
                DataStore, FolderDisplayResolver, FilterDisplayResolver, IsSingleAccount);
            localBox.Init();

            return localBox;
        }

        /// <summary>
        /// Returns true only when exactly one account has a protocol other than archive; a null
        /// list, zero, or two or more such accounts give false. For example, one regular account
        /// plus one archive account returns true. Calling it also changes view state, as below.
        /// </summary>
        internal bool IsSingleAccount()
        {
            // DRARINIX: Filter out accounts of type archive mode
            if (AccountList == null
                || AccountList.Count(arg => arg.ProtocolType != ProtocolType.Archive) != 1)
            {
                return false;
            }

            // When a header exists for a non-archive account, the first non-archive system folder
            // is expanded. So this check also changes the UI each time it returns true.
            if (AccountHeaderOperatorList.Any(arg => arg.Account.ProtocolType != ProtocolType.Archive))
            {
                var systemFolderOperator = SystemFolderOperatorList.FirstOrDefault(
                    arg => arg.Account.ProtocolType != ProtocolType.Archive);
                systemFolderOperator.Collapsed.Value = false;
            }

            return true;
        }

        /// <summary>
        /// Groups are ordered by rank, then by account id, with a null id treated as 0. GroupBy in
        /// LINQ to Objects keeps keys in first-seen order, so a group whose ParentIdentifier equals
        /// another group's Identifier is moved right after that group even when its own rank is
        /// higher. For example, ranked [Account A, Account B, UserFolder with parent A] becomes
        /// [Account A, UserFolder, Account B].
        /// </summary>
        public override List<MainPageGroupModel> Sort(IList<MainPageGroupModel> source)
        {
            return source
                .OrderBy(GetOrderValueByGroupModel)
                .ThenBy(arg => arg.AccountId ?? 0)
                .GroupBy(arg => arg.ParentIdentifier ?? arg.Identifier, group => group)
                .SelectMany(group => group)
                .ToList();
        }

        /// <summary>
        /// Ranks are: non-archive account 0, user folder 1, system folder 2, local box 3, filter 4,
        /// archive account 5, archive user folder 6, archive system folder 7. Archive groups
        /// therefore sort below every local box and filter group.
        /// </summary>
        internal int GetOrderValueByGroupModel(MainPageGroupModel groupModel)
        {
            switch (groupModel.GroupType)
            {
                case MainPageGroupType.Account:
                    // DRARINIX: Display archive mode at the bottom.
                    return groupModel.AccountProtocolType == ProtocolType.Archive ? 5 : 0;
                case MainPageGroupType.UserFolder:
                    // DRARINIX: Display archive mode at the bottom.
                    return groupModel.AccountProtocolType == ProtocolType.Archive ? 6 : 1;
                case MainPageGroupType.SystemFolder:
                    // DRARINIX: Display archive mode at the bottom.
                    return groupModel.AccountProtocolType == ProtocolType.Archive ? 7 : 2;
                case MainPageGroupType.LocalBox:
                    return 3;
                case MainPageGroupType.Filter:
                    return 4;
                // Unknown group types go after all known ones.
                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// Adds the primary-account condition to the base rule, so a non-primary account never gets
        /// a user group.
        /// </summary>
        protected override bool NeedToAddUserGroup(IAccount account, IEnumerable<MainPageGroupModel> items)
        {
            return base.NeedToAddUserGroup(account, items)
                && AccountManager.IsPrimaryAccount(account);
        }
    }
}
