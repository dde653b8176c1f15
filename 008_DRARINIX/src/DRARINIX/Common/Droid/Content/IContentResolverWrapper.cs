using Android.Content;
using Android.Database;

namespace DRARINIX.Common.Droid.Content
{
    internal interface IContentResolverWrapper
    {
        ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);

        int Delete(Android.Net.Uri uri, string where, string[] selectionArgs);

        Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
    }
}
