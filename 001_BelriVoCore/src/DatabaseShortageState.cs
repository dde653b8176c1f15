/*
 * Database size levels returned by IDatabaseUtil.GetDatabaseShortage; EnoughSize is 0, the default
 * value.
 */
namespace BelriVo.Core {
	public enum DatabaseShortageState
	{
		EnoughSize,
		SuspendSize,
		CautionSize,
	}
}
