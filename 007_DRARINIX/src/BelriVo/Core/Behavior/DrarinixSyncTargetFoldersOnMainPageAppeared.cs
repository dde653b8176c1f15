/*
 * Picks which folders to sync when the main page appears. Non-MIMAP accounts, and any call where
 * no primary account is found, get null instead of a list. The primary account syncs only Inbox
 * and Configuration folders. Other accounts sync every folder except Drafts, SyncError and
 * ConfigurationFolder. SetAccountManager is a virtual factory for the manager used in the
 * primary-account lookup.
 */
using System;

namespace BelriVo.Core.Behavior
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using BelriVo.Core.DataStore;
    using BelriVo.Core.Protocol;
    using DRARINIX.Common.Account;

    public class DrarinixSyncTargetFoldersOnMainPageAppeared : ISyncTargetFoldersProvider
    {
        public virtual async Task<IList<IFolder>> GetSyncTargetFoldersAsync(CommonDataStore dataStore, IAccount account)
        {
            if (account.ProtocolType != ProtocolType.MIMAP)
            {
                return null;
            }
            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(SetAccountManager());
            if (primaryAccount == null)
            {
                return null;
            }
            // The account is compared by AccountId, not by reference, so a separately loaded copy
            // of the primary account still matches.
            if (account.AccountId.Equals(primaryAccount.AccountId))
            {
                return (await dataStore.GetFolderListAsync(account)).Where(
                    arg => arg.FolderType == FolderType.Inbox || arg.FolderType == FolderType.Configuration).ToList();
            }
            return
                (await dataStore.GetFolderListAsync(account)).Where(
                    arg => arg.FolderType != FolderType.Drafts && arg.FolderType != FolderType.SyncError && arg.FolderType != FolderType.ConfigurationFolder).ToList();
        }

        public virtual AccountManager SetAccountManager()
        {
            return new AccountManager();
        }
    }
}
