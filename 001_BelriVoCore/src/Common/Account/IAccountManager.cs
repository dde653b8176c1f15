/*
 * Returns every account asynchronously as a List of IAccount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Account {
	public interface IAccountManager {
		Task<List<IAccount>> GetAllAccountAsync();
	}
}
