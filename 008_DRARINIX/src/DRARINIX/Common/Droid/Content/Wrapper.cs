/*
 * Thin adapters that expose an Android ContentResolver and Activity through BelriVo interfaces, so
 * callers work against the interfaces instead of the platform types.
 */
using Android.Content;
using Android.Database;
using Android.Net;
using BelriVo.Core.Droid.Content;
using System.IO;

namespace DRARINIX.Common.Droid.Content
{
    /// <summary>
    /// Forwards each call to the wrapped ContentResolver unchanged. Every member except Insert is
    /// virtual and can be overridden by a subclass.
    /// </summary>
    internal class ContentResolverWrapper : IContentResolverWrapper
    {
        private readonly ContentResolver _base;

        public ContentResolverWrapper(ContentResolver contentResolver)
        {
            _base = contentResolver;
        }

        public virtual string GetType(Android.Net.Uri uri) { return _base.GetType(uri); }
        public virtual Stream OpenInputStream(Android.Net.Uri uri) { return _base.OpenInputStream(uri); }
        public virtual ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return _base.Query(uri, projection, selection, selectionArgs, sortOrder);
        }
        public virtual int Delete(Android.Net.Uri uri, string where, string[] selectionArgs)
        {
            return _base.Delete(uri, where, selectionArgs);
        }
        public Android.Net.Uri Insert(Android.Net.Uri uri, Android.Content.ContentValues values)
        {
            return _base.Insert(uri, values);
        }
    }

    /// <summary>
    /// Passes the activity to the base ContextWrapper for the context members and keeps its own
    /// typed reference for FragmentManager.
    /// </summary>
    public class ActivityWrapper : BelriVo.Core.Droid.Content.ContextWrapper, IActivityWrapper
    {
        private readonly Android.App.Activity _base;

        public Android.App.FragmentManager FragmentManager => _base.FragmentManager;

        public ActivityWrapper(Android.App.Activity activity) : base(activity)
        {
            _base = activity;
        }
    }
}
