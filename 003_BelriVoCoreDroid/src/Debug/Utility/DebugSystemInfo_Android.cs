/*
 * Fills a caller-supplied dictionary with memory and runtime figures: the base class entries
 * first, then native heap sizes, ActivityManager memory, per-category memory stats and runtime
 * stats. Each value is written by key, so a later source replaces any earlier entry with the same
 * key. Byte counts are divided by 1024 with integer division and labelled KB, so 1,536,000 bytes
 * shows as "1500 KB".
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using BelriVo.Core.UI.Debug.Utility;

namespace BelriVo.Core.Droid.Debug.Utility
{
	/// <inheritdoc />
	public class DebugSystemInfo_Android : CommonDebugSystemInfo
	{
		/// <inheritdoc />
		public override void GetSystemInfo(IDictionary<string, string> outDict)
		{
			base.GetSystemInfo(outDict);
			// debug系
			outDict["Debug.NativeHeapAllocatedSize"] = $"{(global::Android.OS.Debug.NativeHeapAllocatedSize / 1024)} KB";
			outDict["Debug.NativeHeapFreeSize"] = $"{(global::Android.OS.Debug.NativeHeapFreeSize / 1024)} KB";
			outDict["Debug.NativeHeapSize"] = $"{(global::Android.OS.Debug.NativeHeapSize / 1024)} KB";

			// アクティビティマネージャー系
			var manager = (ActivityManager) Application.Context.GetSystemService(global::Android.Content.Context.ActivityService);
			// GetMemoryInfo fills this object in place, so it has to be created before the call.
			var memoryInfo = new ActivityManager.MemoryInfo();
			manager.GetMemoryInfo(memoryInfo);
			outDict["AM.AvailMem"] = $"{memoryInfo.AvailMem / 1024} KB";
			outDict["AM.TotalMem"] = $"{memoryInfo.TotalMem / 1024} KB";
			outDict["AM.LowMemory"] = memoryInfo.LowMemory.ToString();

			// メモリ
			var debugMeminfo = new global::Android.OS.Debug.MemoryInfo();
			global::Android.OS.Debug.GetMemoryInfo(debugMeminfo);
			foreach (KeyValuePair<string, string> pair in debugMeminfo.MemoryStats)
				outDict[pair.Key] = pair.Value;

			// ランタイム
			foreach (KeyValuePair<string, string> keyValuePair in global::Android.OS.Debug.RuntimeStats)
				outDict[keyValuePair.Key] = keyValuePair.Value;
		}
	}
}
