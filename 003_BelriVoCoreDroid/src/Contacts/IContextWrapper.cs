namespace BelriVo.Core.Droid.Contacts
{
	/// <summary>
	/// 共通ライブラリのAndroid.Content.Context は Xamarin.Forms.Platform.Android.XAppCompatActivity等から参照されるので、
	/// 端末アドレス帳機能向けにラップした Android.Content.Context のラッパークラスを別途用意する。
	/// </summary>
	public interface IContextWrapper
	{
		/// <summary>
		/// Android.Content.Context.ApplicationContext のラッパー
		/// </summary>
		IContextWrapper ApplicationContext { get; }

		/// <summary>
		/// Android.Content.Context.ContentResolver のラッパー
		/// </summary>
		IContentResolverWrapper ContentResolver { get; }

		/// <summary>
		/// Android.Content.Context オブジェクト
		/// </summary>
		object Context { get; }
	}
}
