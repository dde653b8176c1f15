/*
 * Finds an app's main activity by matching the activities declared in its package against the
 * activities that answer a MAIN/LAUNCHER intent. It returns the first matching class name, or
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using BelriVo.Core.Droid.Content;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// IPackageManagerWrapper に通知バッジ用の拡張機能を加えるクラス
	/// </summary>
	public static class PackageManagerWrapperExtension
	{
		/// <summary>
		/// 指定したパッケージのメインアクティビティ名を取得する
		/// </summary>
		/// <param name="packageManager">パッケージマネージャー</param>
		/// <param name="packageName">パッケージ名</param>
		/// <returns></returns>
		public static string GetMainActivityName(this IPackageManagerWrapper packageManager, string packageName)
		{
			IList<ActivityInfo> activities = null;
			try
			{
				PackageInfo packageInfo = packageManager.GetPackageInfo(packageName, PackageInfoFlags.Activities);
				activities = packageInfo.Activities;
			}
			catch (PackageManager.NameNotFoundException)
			{
				// An unknown package returns null instead of throwing.
				return null;
			}
			if (activities.Count < 1)
			{
				return null;
			}

			Intent intent = new Intent("android.intent.action.MAIN", null);
			intent.AddCategory("android.intent.category.LAUNCHER");
			var resolveInfo = packageManager.QueryIntentActivities(intent, PackageInfoFlags.Signatures);
			// Compares every resolved launcher entry with every declared activity by class name;
			// when several match, the first in query order is returned.
			return resolveInfo.SelectMany(resolve => activities, (resolve, activity) => new { resolve, activity })
			                  .Where(_ => _.resolve.ActivityInfo.Name == _.activity.Name)
			                  .Select(_ => _.resolve.ActivityInfo.Name)
			                  .FirstOrDefault();
		}
	}
}
