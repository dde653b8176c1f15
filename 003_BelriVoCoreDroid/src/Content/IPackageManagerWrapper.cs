using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace BelriVo.Core.Droid.Content
{
	/// <summary>
	/// Android.Content.PM.PackageManager を抽象化するためのインターフェイスです。
	/// </summary>
	public interface IPackageManagerWrapper
	{
		/// <summary>
		/// パッケージ情報取得するメソッドです。
		/// </summary>
		/// <param name="packageName">パッケージ名</param>
		/// <param name="flags">フラグ</param>
		/// <returns>パッケージ情報</returns>
		PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

		/// <summary>
		/// パーミッション情報を取得するメソッドです。
		/// </summary>
		/// <param name="name">パーミッション名</param>
		/// <param name="flags">フラグ</param>
		/// <returns>パーミッション情報</returns>
		PermissionInfo GetPermissionInfo(string name, PackageInfoFlags flags);

		/// <summary>
		/// Intent から解決する Intent の情報を得るメソッドです。
		/// </summary>
		/// <param name="intent">Intent</param>
		/// <param name="flags">フラグ</param>
		/// <returns>Intent情報</returns>
		IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags);
	}
}
