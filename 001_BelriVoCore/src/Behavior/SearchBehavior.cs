/*
 * Chooses the folders a search covers: it loads the account's folder list from the data store and
 * keeps every folder except drafts and trash.
 */
using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
    public class SearchBehavior : ISearchBehavior {
        public async Task<IEnumerable<IFolder>> GetSearchTargetFoldersAsync(CommonDataStore dataStore, IAccount account) {
            var folders = await dataStore.GetFolderListAsync(account);

            // Filtering is deferred until enumeration.
            return folders.Where(arg => IsSearchTargetFolder(arg));
        }

        public bool IsSearchTargetFolder(IFolder folder) {
            return folder.FolderType != FolderType.Drafts && folder.FolderType != FolderType.Trash;
        }
    }
}
