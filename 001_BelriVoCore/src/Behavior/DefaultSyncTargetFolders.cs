using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Behavior
{
    public class DefaultSyncTargetFolders : ISyncTargetFoldersProvider
    {
        /// <summary>
        /// Uses the same Trash and OldBox exclusion as SyncBehavior.GetSyncTargetFoldersAsync. Keep
        /// both filters in step.
        /// </summary>
        public virtual async Task<IList<IFolder>> GetSyncTargetFoldersAsync(CommonDataStore dataStore, IAccount account)
        {
            var folderList = await dataStore.GetFolderListAsync(account);

            //Exclude Trash and OldBox, it should not be updated with Sync operation
            return folderList.Where(arg => arg.FolderType != FolderType.Trash && arg.FolderType != FolderType.OldBox).ToList();
        }
    }
}
