/*
 * Classifies the database size into three states using strict thresholds: above 300MB is suspend,
 * above 200MB is caution, and anything else is enough.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using System;
using System.Threading.Tasks;
using Environment = System.Environment;

namespace BelriVo.Core.Droid
{
	public class DatabaseUtil_Android : IDatabaseUtil
	{
		private const ulong CautionSize = 200 * 1024 * 1024;  // Byte
		private const ulong SuspendSize = 300 * 1024 * 1024;  // Byte

		[global::System.Security.SecuritySafeCritical]
		public DatabaseShortageState GetDatabaseShortage(IDatabaseInformation dbInfo)
		{
			var size = dbInfo.Size;
			// A reported size of zero falls back to measuring the file at dbInfo.Path.
			if (size == 0)
			{
				size = GetDatabaseSize(dbInfo.Path);
			}
			if (size > SuspendSize)
			{
				return DatabaseShortageState.SuspendSize;
			}
			else if (size > CautionSize)
			{
				return DatabaseShortageState.CautionSize;
			}

			return DatabaseShortageState.EnoughSize;
		}

		[global::System.Security.SecuritySafeCritical]
		public ulong GetDatabaseSize(string path)
		{
			// Blocks the caller until the file is read. Any failure yields 0, which classifies as
			// enough size.
			var result = Task.Run(
				async () => {
					try
					{
						var info = await LocalStorage.GetFileAsync(path, false);
						using (var stream = info.Open(System.IO.FileAccess.Read))
						{
							return (ulong)stream.Length;
						}
					}
					catch
					{
						return 0ul;
					}
				}).Result;
			return result;
		}
	}
}
