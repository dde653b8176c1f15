using System.IO;
using Android.Content;
using Android.Database;
using Android.Net;

namespace BelriVo.Core.Droid.Content
{
	/// <summary>
	/// Android.Content.ContentResolver を抽象化するためのインターフェイスです。
	/// </summary>
	public interface IContentResolverWrapper
	{
		/// <summary>
		/// MIME のタイプを取得するメソッドです。
		/// </summary>
		/// <param name="uri">URI</param>
		/// <returns>タイプ</returns>
		string GetType(Uri uri);

		/// <summary>
		/// データを取得する
		/// </summary>
		/// <param name="uri">URI</param>
		/// <param name="projection">カラム名</param>
		/// <param name="selection">検索条件</param>
		/// <param name="selectionArgs">条件の具体値</param>
		/// <param name="sortOrder">並び順</param>
		/// <returns>カーソル</returns>
		ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);

		/// <summary>
		/// ストリームを開く
		/// </summary>
		/// <param name="uri">URI</param>
		/// <returns>入力ストリーム</returns>
		Stream OpenInputStream(Uri uri);

		/// <summary>
		/// データを挿入する
		/// </summary>
		/// <param name="uri">URI</param>
		/// <param name="values">挿入するデータ</param>
		Uri Insert(Uri uri, ContentValues values);
	}
}
