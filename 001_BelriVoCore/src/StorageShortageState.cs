/*
 * Storage levels returned by IStorageUtil.GetStorageShortage; EnoughStorage is 0, the default
 * value.
 */
namespace BelriVo.Core {
	public enum StorageShortageState
	{
		EnoughStorage,
		MustReduceStorage,
		ShouldReduceStorage,
	}
}
