/*
 * Reports whether a removable storage volume is usable for backup. It then copies a backup stream
 * to or from the single document URI held by ExternalStorageManager, through the Storage Access
 * Framework. GetStorageState clears that stored URI whenever the volume is not mounted or the
 * persisted permission is gone, so callers must obtain a new URI before retrying. CreateFileAsync
 * and RestoreFileAsync do all copying synchronously on the caller's thread and return an already
 * completed task. Both throw IOException when no content resolver is available.
 */
using Android.Content;
using DRARINIX.InAppBackup;
using Android.App;
using Android.Runtime;
using Android.OS.Storage;
using System.Linq;
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Net;
using AndroidX.Work;
using BelriVo.Core.Logging;
using System.Threading.Tasks;
using System.IO;
using Java.Security;

namespace DRARINIX.Common.Droid.InAppBackup
{
    public class ExternalStorageManager_Android : IExternalStorageManager
    {
        const string LogTag = nameof(ExternalStorageManager_Android);

        /// <summary>
        /// Application context captured once in the constructor, so this object never holds an
        /// activity.
        /// </summary>
        Context Context { get; }

        public ExternalStorageManager_Android()
        {
            Context = Application.Context;
        }

        /// <summary>
        /// 外部ストレージの状態を確認する
        /// SAFを使ってファイルを操作する
        /// </summary>
        public ExternalStorageState GetStorageState(bool isRestore)
        {
            // The checks run in order: volume mounted, URI stored, permission persisted. The first
            // one that fails decides the result, and any exception is logged and reported as
            // StorageClosed.
            try
            {
                var sdcard = GetStorageVolume();
                // A missing volume, one without a UUID, or one whose state is not the mounted
                // state all count as closed.
                if (sdcard == null || sdcard.Uuid == null || sdcard.State != Android.OS.Environment.MediaMounted)
                {
                    ExternalStorageManager.RemoveUri();
                    return ExternalStorageState.StorageClosed;
                }
                var contentResolver = Context.ContentResolver;
                if (contentResolver == null || ExternalStorageManager.GetUri() == null)
                {
                    ExternalStorageManager.RemoveUri();
                    return ExternalStorageState.NotReady;
                }

                // A grant matches only if its URI text contains the volume UUID and equals the
                // stored URI exactly. A grant for another folder on the same card therefore does
                // not count.
                var list = contentResolver.PersistedUriPermissions.Where(x => x.Uri.ToString().Contains(sdcard.Uuid) && ExternalStorageManager.GetUri().Equals(x.Uri.ToString())).ToList();
                if (list.IsEmpty())
                {
                    ExternalStorageManager.RemoveUri();
                    return ExternalStorageState.NotReady;
                }
            }
            catch (Exception e)
            {
                Logging.Error(LogTag, e.ToString());
                return ExternalStorageState.StorageClosed;
            }

            return ExternalStorageState.Mounted;
        }

        public Task CreateFileAsync(Stream from)
        {
            var contentResolver = Context.ContentResolver;
            if (contentResolver == null)
            {
                throw new IOException();
            }
            var uri = Android.Net.Uri.Parse(ExternalStorageManager.GetUri());
            if (uri == null)
            {
                throw new IOException();
            }
            // Mode "wt" truncates the document, so a shorter new backup leaves no bytes from an
            // older, longer one.
            using (var stream = contentResolver.OpenOutputStream(uri, "wt"))
            {
                from.CopyTo(stream);
            }
            return Task.CompletedTask;
        }

        public Task RestoreFileAsync(Stream to)
        {
            var contentResolver = Context.ContentResolver;
            if (contentResolver == null)
            {
                throw new IOException();
            }
            var uri = Android.Net.Uri.Parse(ExternalStorageManager.GetUri());
            if (uri == null)
            {
                throw new IOException();
            }
            // The whole document is copied into the caller's stream. The caller keeps ownership of
            // it and its position.
            using (var stream = contentResolver.OpenInputStream(uri))
            {
                stream.CopyTo(to);
            }

            return Task.CompletedTask;
        }

        StorageVolume GetStorageVolume()
        {
            var sm = StorageManager.FromContext(Context);
            if (sm == null)
            {
                return null;
            }
            var list = sm.StorageVolumes;
            // Only the first removable volume is considered; any further ones are ignored.
            StorageVolume sdcard = list.FirstOrDefault(x => x.IsRemovable);
            return sdcard;
        }
    }
}
