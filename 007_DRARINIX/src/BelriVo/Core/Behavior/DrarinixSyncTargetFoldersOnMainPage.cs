using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior
{
    public class DrarinixSyncTargetFoldersOnMainPage : ISyncTargetFoldersProvider
    {
        /// <summary>
        /// Returns only the inbox for Pop3MgImapm accounts; Drarinix4Imaps accounts get every folder
        /// except search results, drafts and all mail; any other protocol gets null, not an empty
        /// list.
        /// </summary>
        public virtual async Task<IList<IFolder>> GetSyncTargetFoldersAsync(CommonDataStore dataStore, IAccount account)
        {
            if (account.ProtocolType == ProtocolType.Pop3MgImapm)
            {
                var folders = await dataStore.GetFolderListAsync(account);
                var filteredList = folders.Where(arg => arg.FolderType == FolderType.Inbox);
                return filteredList.ToList();
            }
            else if (account.ProtocolType == ProtocolType.Drarinix4Imaps)
            {
                var folders = await dataStore.GetFolderListAsync(account);
                var filteredList = folders.Where(arg => 
                arg.FolderType != FolderType.SearchResult &&
                arg.FolderType != FolderType.Draft &&
                arg.FolderType != FolderType.AllMail);
                return filteredList.ToList();
            }
            // Callers must handle null here, since protocols other than the two above are not
            // matched.
            return null;
        }

        /// <summary>
        /// Each call builds a new AccountManager; no instance is cached or shared.
        /// </summary>
        public virtual AccountManager SetAccountManager()
        {
            return new AccountManager();
        }
    }
}
