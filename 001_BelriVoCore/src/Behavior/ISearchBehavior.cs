/*
 * Decides which folders a search over an account covers.
 */
using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
	public interface ISearchBehavior {
		/// <summary>
		/// Gets the folders as an async list from the given store.
		/// </summary>
		Task<IEnumerable<IFolder>> GetSearchTargetFoldersAsync(CommonDataStore dataSource, IAccount account);
		/// <summary>
		/// A synchronous yes or no test for a single folder.
		/// </summary>
		bool IsSearchTargetFolder(IFolder folder);
	}
}
