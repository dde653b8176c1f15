/*
 * Numbers storage locations from 1 to 5, so an int of 0 matches no member.
 */
namespace BelriVo.Core {
	public enum AndroidStorageType
	{
		FilesDir = 1,
		CacheDir = 2,
		ExternalCacheDir = 3,
		ExternalStorageDirectory = 4,
		DownloadDirectory = 5,
	}
}
