/*
 * Returns, asynchronously, the folders of one account that sync should cover, given a
 * CommonDataStore.
 */
using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
	public interface ISyncTargetFoldersProvider {
		Task<IList<IFolder>> GetSyncTargetFoldersAsync(CommonDataStore dataStore, IAccount account);
	}
}
