using System.IO;
using Android.Content;
using Android.Content.PM;

namespace BelriVo.Core.Droid.Content
{
	/// <summary>
	/// Android.Content.Context を抽象化するためのインターフェイスです。
	/// </summary>
	public interface IContextWrapper
	{
		/// <summary>
		/// ContentResolver のラッパーを取得するメソッドです。
		/// </summary>
		/// <returns>ContentResolver のラッパー</returns>
		IContentResolverWrapper ContentResolver { get; }

		/// <summary>
		/// ApplicationContext のラッパーを取得するメソッドです。
		/// </summary>
		IContextWrapper ApplicationContext { get; }

		/// <summary>
		/// AssetManager のメソッドです。
		/// </summary>
		IAssetManagerWrapper Assets { get; }

		/// <summary>
		/// Context オブジェクトを取得するラッパーです。
		/// </summary>
		object Context { get; }

		/// <summary>
		///  パッケージ名を取得します。
		/// </summary>
		string PackageName { get; }

		/// <summary>
		/// Android.Content.Context.OpenFileOutput メソッドをラップするメソッドです。戻り値は Dispose の呼び出しは呼出し元が行う必要があります。
		/// </summary>
		/// <param name="name">作成するファイルの名前</param>
		/// <param name="mode">作成モード</param>
		/// <returns>作成したファイルに紐づくストリーム</returns>
		Stream OpenFileOutput(string name, FileCreationMode mode);

		/// <summary>
		/// Android.Content.Context.GetFileStreamPath メソッドをラップするメソッドです。
		/// </summary>
		/// <param name="name">ファイル名</param>
		/// <returns>ファイルパス</returns>
		Java.IO.File GetFileStreamPath(string name);

		/// <summary>
		/// Android.Content.Context.GetSystemService メソッドをラップするメソッドです。
		/// </summary>
		/// <param name="name">操作名</param>
		/// <returns> Android.Content.Context.GetSystemService 戻り値</returns>
		object GetSystemService(string name);

		/// <summary>
		/// Android.Content.Context.CheckSelfPermission メソッドをラップするメソッドです。
		/// </summary>
		/// <param name="permission">パーミッション名</param>
		/// <returns>パーミッション付与情報</returns>
		Permission CheckSelfPermission(string permission);
	}
}
