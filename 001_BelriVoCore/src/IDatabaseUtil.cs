/*
 * Rates the size in IDatabaseInformation as a DatabaseShortageState level.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core {
	public interface IDatabaseUtil
	{
		DatabaseShortageState GetDatabaseShortage(IDatabaseInformation dbInfo);
	}
}
