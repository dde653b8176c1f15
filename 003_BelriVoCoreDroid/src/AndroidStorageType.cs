namespace BelriVo.Core.Droid
{
	/// <summary>
	/// The storage places the Android side measures. Each has the int value of the core's
	/// AndroidStorageType it stands for, which is what IStorageUtil is called with.
	/// </summary>
	public enum AndroidStorageType
	{
		InternalStorage = global::BelriVo.Core.AndroidStorageType.FilesDir,
		InternalCacheStorage = global::BelriVo.Core.AndroidStorageType.CacheDir,
		ExternalCacheStorage = global::BelriVo.Core.AndroidStorageType.ExternalCacheDir,
		ExternalSDCardStorageRoot = global::BelriVo.Core.AndroidStorageType.ExternalStorageDirectory,
		ExternalSDCardStorageMedia = global::BelriVo.Core.AndroidStorageType.DownloadDirectory,
		Internal = InternalStorage,
		EmulatedStorageLegacy = ExternalSDCardStorageRoot,
	}

	public static class AndroidStorageTypeUtil
	{
		public static AndroidStorageType ToAndroidStorageType(int storageType)
		{
			return (AndroidStorageType)storageType;
		}

		public static int FromAndroidStorageType(AndroidStorageType storageType)
		{
			return (int)storageType;
		}
	}
}
