/*
 * Storage queries: total and free bytes by an int storage type, cache and download paths, and a
 * shortage level. It can also save a file to downloads and report the result as a bool.
 */
using System.Threading.Tasks;

namespace BelriVo.Core {
	public interface IStorageUtil
	{
		ulong TotalDiskSpaceBytes(int storageType);
		ulong AvailableDiskSpaceBytes(int storageType);
		string GetCacheDirectory();
		string GetDownloadDirectory();
		StorageShortageState GetStorageShortage();

		/// <summary>
		/// mimeType and sourceSize are optional and default to null.
		/// </summary>
		Task<bool> SaveToDownloadDirectory(string sourcePath, string fileName, string mimeType = null, ulong? sourceSize = null);
	}
}
