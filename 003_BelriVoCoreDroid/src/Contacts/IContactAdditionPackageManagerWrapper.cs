using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace BelriVo.Core.Droid.Contacts
{
	/// <summary>
	/// 端末アドレス帳 Android.Content.PM.PackageManager のラッパーインターフェース
	/// </summary>
	public interface IContactAdditionPackageManagerWrapper
	{
		/// <summary>
		/// Android.Content.PM.PackageManager オブジェクト
		/// </summary>
		object PackageManager { get; }

		/// <summary>
		/// Android.Content.PM.PackageManager.QueryIntentActivities のラッパー
		/// </summary>
		IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags);
	}
}
