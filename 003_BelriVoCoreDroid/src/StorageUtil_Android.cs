/*
 * Reports total and free bytes for storage areas named by an integer type, classifies internal
 * free space into shortage levels, and copies files into the shared Downloads location. Each space
 * query maps the integer to AndroidStorageType and resolves it to a directory with GetStorage. For
 * external types IsStorageAvail also checks the mount state, and StatFs then supplies block
 * counts. SaveToDownloadDirectory first checks free external space. On API 28 and below it copies
 * straight into the public Downloads directory through IFileUtil. On later versions it inserts a
 * MediaStore record and streams the bytes into it, deleting that record if any step fails.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Unity;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using ABitmap = Android.Graphics.Bitmap;

namespace BelriVo.Core.Droid
{
    public class StorageUtil_Android : IStorageUtil
    {
        /// <summary>
        /// 104,857,600 bytes. Free internal space below this is reported as MustReduceStorage.
        /// </summary>
        private const ulong MustReduceFreeSizeLimitation = 100 * 1024 * 1024; // 100 MB
        /// <summary>
        /// 314,572,800 bytes. Free space from 100 MB up to this level is reported as
        /// ShouldReduceStorage.
        /// </summary>
        private const ulong ShouldReduceFreeSizeLimitation = 300 * 1024 * 1024; // 300 MB

        public ulong TotalDiskSpaceBytes(int storageType)
        {
            AndroidStorageType androidStorageType = AndroidStorageTypeUtil.ToAndroidStorageType(storageType);
            if (!IsStorageAvail(androidStorageType))
            {
                return 0;
            }
            string storagePath = GetStoragePath(AndroidStorageTypeUtil.ToAndroidStorageType(storageType));
            if (string.IsNullOrEmpty(storagePath))
            {
                return 0;
            }
            StatFs statFs = new StatFs(storagePath);
            // The product is computed in long before the cast. For example, 1,000,000 blocks of
            // 4096 bytes gives 4,096,000,000. A return of 0 also covers unavailable storage and
            // unknown types.
            return (ulong)(statFs.BlockCountLong * statFs.BlockSizeLong);
        }

        public virtual ulong AvailableDiskSpaceBytes(int storageType)
        {
            AndroidStorageType androidStorageType = AndroidStorageTypeUtil.ToAndroidStorageType(storageType);
            if (!IsStorageAvail(androidStorageType))
            {
                return 0;
            }
            string storagePath = GetStoragePath(androidStorageType);
            if (string.IsNullOrEmpty(storagePath))
            {
                return 0;
            }
            StatFs statFs = new StatFs(storagePath);
            // Only blocks available to the app are counted. For unavailable or unknown storage the
            // method returns 0, which callers see as no free space.
            return (ulong)(statFs.AvailableBlocksLong * statFs.BlockSizeLong);
        }

        private Java.IO.File GetStorage(AndroidStorageType storageType)
        {
            Context context = Android.App.Application.Context;
            switch (storageType)
            {
                case AndroidStorageType.InternalStorage:
                    return context.FilesDir;
                case AndroidStorageType.InternalCacheStorage:
                    return context.CacheDir;
                case AndroidStorageType.ExternalCacheStorage:
                    return context.ExternalCacheDir;
                // ExternalSDCardStorageRoot and ExternalSDCardStorageMedia both resolve to the
                // same external storage directory.
                case AndroidStorageType.ExternalSDCardStorageRoot:
                    return Android.OS.Environment.ExternalStorageDirectory;
                case AndroidStorageType.ExternalSDCardStorageMedia:
                    return Android.OS.Environment.ExternalStorageDirectory;
                default:
                    // Unknown types map to null, which makes IsStorageAvail false and both space
                    // queries return 0.
                    return null;
            }
        }

        private string GetStoragePath(AndroidStorageType storageType)
        {
            Java.IO.File file = GetStorage(storageType);
            if (file == null)
            {
                return null;
            }
            return file.ToString();
        }

        private bool IsStorageAvail(AndroidStorageType storageType)
        {
            Context context = Android.App.Application.Context;

            bool storageAvail;
            var storage = GetStorage(storageType);
            if (storage == null)
            {
                return false;
            }
            switch (storageType)
            {
                case AndroidStorageType.ExternalSDCardStorageRoot:
                case AndroidStorageType.ExternalSDCardStorageMedia:
                    {
                        string storageState = Android.OS.Environment.GetExternalStorageState(storage);
                        // External storage counts as available when mounted, including read-only.
                        // Any other state makes the space queries return 0.
                        storageAvail = Android.OS.Environment.MediaMounted.Equals(storageState) || Android.OS.Environment.MediaMountedReadOnly.Equals(storageState);
                        break;
                    }
                default:
                    // Internal and app cache directories are counted as available whenever a
                    // directory was returned.
                    storageAvail = true;
                    break;
            }
            return storageAvail;
        }

        // cacheDirは、最終的なイメージを保管する場所
        public string GetCacheDirectory()
        {
            return Android.App.Application.Context.CacheDir.AbsolutePath;
        }

        public string GetDownloadDirectory()
        {
            return Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).Path;
        }

        public StorageShortageState GetStorageShortage()
        {
            // Examples: 50 MB free gives MustReduceStorage, 250 MB gives ShouldReduceStorage, and
            // 0 (storage unavailable) gives MustReduceStorage.
            ulong freeSize = AvailableDiskSpaceBytes(AndroidStorageTypeUtil.FromAndroidStorageType(AndroidStorageType.InternalStorage));

            if (freeSize < MustReduceFreeSizeLimitation)
            {
                return StorageShortageState.MustReduceStorage;
            }
            if (freeSize < ShouldReduceFreeSizeLimitation)
            {
                return StorageShortageState.ShouldReduceStorage;
            }
            return StorageShortageState.EnoughStorage;
        }

        /// <summary>
        /// バイナリコピー
        /// </summary>
        /// <param name="sourcePath">コピー元。</param>
        /// <param name="fileName">保存先ファイル名。</param>
        /// <param name="mimeType">mimeType (nullなら 拡張子から判別)。</param>
        /// <param name="sourceSize">コピー元サイズ (最終的な容量チェックに使用するので指定は強く推奨)。</param>
        /// <exception cref="Java.IO.IOException">不正なパラメータや容量が足りない場合など。</exception>
        public async Task<bool> SaveToDownloadDirectory(string sourcePath, string fileName, string mimeType = null, ulong? sourceSize = null)
        {
            bool result = false;
            Android.Content.Context context = Android.App.Application.Context;

            // 容量チェック
            ulong freeSize = AvailableDiskSpaceBytes(AndroidStorageTypeUtil.FromAndroidStorageType(AndroidStorageType.ExternalSDCardStorageMedia));
            // The size check is skipped when sourceSize is null. Free space is read from external
            // storage, so if that storage is unmounted any sourceSize above 0 throws here.
            if (sourceSize != null && freeSize < sourceSize)
            {
                // 容量が足りない場合は例外
                throw new Java.IO.IOException(String.Format("Not enough free storage! ({0} < {1}).", freeSize, sourceSize));
            }

            // Android P (API 28) 以前
            if ((int)Android.OS.Build.VERSION.SdkInt <= 28)
            {              
                // ExternalStorage の DownloadDirectory に保存する
                var fileUtil = DependencyManager.Instance.Container.Resolve<IFileUtil>();
                string dl = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path;
                string dlFile = System.IO.Path.Combine(dl, fileName);
                // The result is whatever the file utility returns, and exceptions from this path
                // are not caught here.
                result = await fileUtil.CopyFileAsync(sourcePath, dlFile);
            }
            else
            {
                ContentValues contentValues = new ContentValues();

                // ファイル名
                contentValues.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, fileName);

                // mime type の決定
                if (mimeType == null)
                {
                    // The MIME type comes from the file extension without its dot. For example,
                    // "report.pdf" looks up "pdf".
                    mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(System.IO.Path.GetExtension(fileName).TrimStart('.'));
                }
                contentValues.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, mimeType);

                ContentResolver resolver = context.ContentResolver;
                Android.Net.Uri uri = null;

                try
                {
                    // Uri を取得 (外部共有ストレージに登録する)
                    uri = resolver.Insert(Android.Provider.MediaStore.Files.GetContentUri(Android.Provider.MediaStore.VolumeExternal), contentValues);
                    if (uri == null)
                    {
                        throw new Java.IO.IOException("Failed to create new MediaStore record.");
                    }

                    // バイナリコピー                
                    using (System.IO.Stream sourceStream = LocalStorage.FileSystem.GetFileFromPath(sourcePath).Open(System.IO.FileAccess.Read))
                    using (System.IO.Stream destStream = resolver.OpenOutputStream(uri))
                    {
                        if (destStream == null)
                        {
                            throw new Java.IO.IOException("Failed to get output stream. uri=" + uri?.ToString());
                        }
                        await sourceStream.CopyToAsync(destStream);
                    }
                    // True is set only after the whole stream has been copied.
                    result = true;
                }
                catch (Exception e)
                {
                    // 失敗したらDBからも削除
                    Logging.Logging.Error("FileUtil", "Failed to insert to MediaStore: " + e.Message, null);
                    // The URI is null if the insert itself failed, in which case there is no
                    // record to remove. Exceptions in this block are logged and never leave the
                    // method, so the caller gets false.
                    if (uri != null)
                    {
                        resolver.Delete(uri, null, null);
                    }
                }
            }

            // In the MediaStore branch this is false unless the copy completed.
            return result;
        }
    }
}
