/*
 * Wraps Android Context, ContentResolver, PackageManager and AssetManager behind interfaces, so
 * callers work against IContextWrapper and related types instead of the platform classes. Each
 * wrapper keeps the platform object given to its constructor and forwards each member straight to
 * it, returning the platform result unchanged. The ContentResolver, ApplicationContext and Assets
 * properties build a new wrapper around the current platform object on every read. Two reads
 * therefore give two distinct wrapper instances over the same underlying object.
 */
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Java.IO;
using Android.Runtime;

namespace BelriVo.Core.Droid.Content
{
    public class ContextWrapper : IContextWrapper
    {
        /// <summary>
        /// Platform context that every member delegates to; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly Context _base;

        public ContextWrapper(Context context)
        {
            _base = context;
        }

        public IContentResolverWrapper ContentResolver
        {
            get
            {
                // A new wrapper is built on each get, so reference equality between two reads of
                // this property is false even though both wrap the same resolver.
                return new ContentResolverWrapper(_base.ContentResolver);
            }
        }

        public IContextWrapper ApplicationContext
        {
            get
            {
                return new ContextWrapper(_base.ApplicationContext);
            }
        }

        public IAssetManagerWrapper Assets
        {
            get
            {
                return new AssetManagerWrapper(_base.Assets);
            }
        }

        /// <summary>
        /// Returns the wrapped platform Context itself, typed as object; a caller must cast it back
        /// to Context to pass it to Android APIs.
        /// </summary>
        public object Context
        {
            get
            {
                return _base;
            }
        }

        public string PackageName
        {
            get
            {
                return _base.PackageName;
            }
        }

        /// <summary>
        /// Forwards to Context.OpenFileOutput, which opens a file in the app's private files
        /// directory; the mode decides whether existing content is replaced or appended to.
        /// </summary>
        public System.IO.Stream OpenFileOutput(string name, FileCreationMode mode)
        {
            return _base.OpenFileOutput(name, mode);
        }
        public Java.IO.File GetFileStreamPath(string name)
        {
            return _base.GetFileStreamPath(name);
        }

        public object GetSystemService(string name)
        {
            return _base.GetSystemService(name);
        }

        public Permission CheckSelfPermission(string permission)
        {
            return _base.CheckSelfPermission(permission);
        }
    }

    /// <summary>
    /// Internal wrapper over ContentResolver whose members are virtual, so a subclass can replace
    /// single calls; each one forwards its arguments unchanged.
    /// </summary>
    class ContentResolverWrapper : IContentResolverWrapper
    {
        private readonly ContentResolver _base;


        public ContentResolverWrapper(ContentResolver contentResolver)
        {
            _base = contentResolver;
        }

        public virtual string GetType(Uri uri)
        {
            return _base.GetType(uri);
        }

        public virtual System.IO.Stream OpenInputStream(Uri uri)
        {
            return _base.OpenInputStream(uri);
        }

        public virtual ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return _base.Query(uri, projection, selection, selectionArgs, sortOrder);
        }

        public virtual Uri Insert(Uri uri, ContentValues values)
        {
            return _base.Insert(uri, values);
        }
    }

    /// <summary>
    /// The PackageInfoFlags value is passed through as given, so what the returned info contains
    /// depends entirely on the flags the caller chooses.
    /// </summary>
    public class PackageManagerWrapper : IPackageManagerWrapper
    {
        private readonly PackageManager _base;

        public PackageManagerWrapper(PackageManager packageManager)
        {
            _base = packageManager;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return _base.GetPackageInfo(packageName, flags);
        }

        public PermissionInfo GetPermissionInfo(string name, PackageInfoFlags flags)
        {
            return _base.GetPermissionInfo(name, flags);
        }


        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return _base.QueryIntentActivities(intent, flags);
        }
    }

    public class AssetManagerWrapper : IAssetManagerWrapper
    {
        private readonly AssetManager _base;

        public AssetManagerWrapper(AssetManager assetManager)
        {
            _base = assetManager;
        }

        /// <summary>
        /// Opens a bundled asset by its path relative to the assets root and returns the platform
        /// stream, which the caller must dispose.
        /// </summary>
        public Stream Open(string fileName)
        {
            return _base.Open(fileName);
        }
    }
}
