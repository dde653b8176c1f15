using Android.Content;

namespace BelriVo.Core.Droid.Contacts
{
	/// <summary>
	/// 端末アドレス帳 Android.Content.Context のラッパーインターフェース
	/// </summary>
	public interface IContactAdditionContextWrapper
	{
		/// <summary>
		/// Android.Content.Context オブジェクト
		/// </summary>
		object Context { get; }

		/// <summary>
		/// Android.Content.Context.PackageManager のラッパー
		/// </summary>
		IContactAdditionPackageManagerWrapper PackageManagerWrapper { get; }

		/// <summary>
		/// Android.Content.Context.StartActivity のラッパー
		/// </summary>
		void StartActivity(Intent intent);
	}
}
