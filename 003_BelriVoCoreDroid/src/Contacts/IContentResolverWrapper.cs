using Android.Database;
using Android.Net;

namespace BelriVo.Core.Droid.Contacts
{
	/// <summary>
	/// Android.Content.ContentResolver のラッパーインターフェース
	/// </summary>
	public interface IContentResolverWrapper
	{
		/// <summary>
		/// Android.Content.ContentResolver.Query のラッパー
		/// </summary>
		ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);

		/// <summary>
		/// Android.Provider.ContactsContract.Contacts の
		/// Android.Provider.ContactsContract.Contacts.OpenContactPhotoInputStream のラッパー
		/// </summary>
		System.IO.Stream OpenContactPhotoInputStream(Uri contactUri, bool preferHighres);

		/// <summary>
		/// Android.Content.ContentResolver.RegisterContentObserver のラッパー
		/// </summary>
		void RegisterContentObserver(Uri uri, bool notifyForDescendents, ContentObserver observer);

		/// <summary>
		/// Android.Content.ContentResolver.UnregisterContentObserver のラッパー
		/// </summary>
		void UnregisterContentObserver(ContentObserver observer);
	}
}
