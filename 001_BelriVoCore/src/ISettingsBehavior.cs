/*
 * Initialises an account asynchronously and returns a folder list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using BelriVo.Core.DataStore;

namespace BelriVo.Core {
	public interface ISettingsBehavior {
		Task<IList<IFolder>> InitializeAccountAsync(IAccount account);
	}
}
