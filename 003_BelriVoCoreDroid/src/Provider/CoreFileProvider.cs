/*
 * Content provider that serves stored mail attachments to other apps. GetType and Query both wait
 * until the application signals that it is initialized. They then map the URI's file name to an
 * attachment URL and look that URL up in the data store. GetType answers with the attachment's
 * lowercased share MIME type, and Query answers with a one-row cursor of display name and size;
 * either returns null when no attachment matches. The public overrides call the FileProvider base
 * first, while the internal overloads can skip it through calledBaseMethod.
 */
#nullable disable
using System.IO;
using AndroidX.Core.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using Java.Lang;
using File = Java.IO.File;
using Object = Java.Lang.Object;

namespace BelriVo.Core.Droid.Provider
{
    public class CoreFileProvider : FileProvider
    {
        /// <summary>
        /// Columns reported when the caller passes no projection.
        /// </summary>
        readonly string[] DEFAULT_COLUMNS = new[] { OpenableColumns.DisplayName, OpenableColumns.Size, };

        readonly ILogger _logger = new Logger_Android();

        const string LogTag = nameof(CoreFileProvider);

        public override string GetType(Uri uri)
        {
            return GetType(uri, true);
        }

        [System.Security.SecuritySafeCritical]
        internal string GetType(Uri uri, bool calledBaseMethod)
        {
            // The base result is discarded; only the attachment lookup decides the answer.
            if (calledBaseMethod)
            {
                base.GetType(uri);
            }
            CheckApplicationInitialization();

            IAttachment attachment = GetAttachment(uri);
            if (attachment == null)
            {
                return null;
            }
            return AttachmentFileExtension.GetMimeTypeForShare(attachment).ToLower();
        }

        [System.Security.SecuritySafeCritical]
        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return Query(uri, projection, selection, selectionArgs, sortOrder, true);
        }

        protected virtual Android.Content.Context GetContext()
        {
            return Context;
        }

        private void CheckApplicationInitialization()
        {
            // Blocks the calling thread with no timeout until the application runs the registered
            // callback; each call creates its own event and so waits for its own signal.
            var applicationContext = (BelriVoCoreApplication)GetContext().ApplicationContext;
            var appInitWaitEvent = new System.Threading.ManualResetEvent(false);
            var resumeCallback = new System.Action(() =>
            {
                appInitWaitEvent.Set();
            });
            applicationContext.RegisterCallback(resumeCallback);

            _logger.Debug(LogTag, "Query() Wait start");
            _ = appInitWaitEvent.WaitOne();
            _logger.Debug(LogTag, "Query() Wait end");
        }

        internal ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder, bool calledBaseMethod)
        {
            if (calledBaseMethod)
            {
                base.Query(uri, projection, selection, selectionArgs, sortOrder);
            }

            CheckApplicationInitialization();

            IAttachment attachment = GetAttachment(uri);
            if (attachment == null)
            {
                return null;
            }

            if (projection == null)
            {
                projection = DEFAULT_COLUMNS;
            }

            // The index i advances in every branch, so values stay aligned with cols; a requested
            // column other than display name or size gets null.
            var cols = new string[projection.Length];
            var values = new Object[projection.Length];
            var i = 0;
            foreach (var col in projection)
            {
                cols[i] = col;
                if (OpenableColumns.DisplayName.Equals(col))
                {
                    values[i++] = AttachmentFileExtension.GetFileNameForShare(attachment);
                }
                else if (OpenableColumns.Size.Equals(col))
                {
                    values[i++] = attachment.Size;
                }
                else
                {
                    values[i++] = null;
                }
            }

            var cursor = new MatrixCursor(cols, 1);
            cursor.AddRow(values);
            return cursor;
        }

        [System.Security.SecuritySafeCritical]
        internal IAttachment GetAttachment(Uri uri)
        {
            // Waits synchronously for the asynchronous lookup, because the provider methods return
            // plain values.
            return TaskUtil.GetResult(() =>
            {
                return GetDataStore().GetAttachmentByUrlAsync(GetAttachmentUrl(uri));
            });
        }

        [System.Security.SecuritySafeCritical]
        internal string GetAttachmentUrl(Uri uri)
        {
            // A null URI or an empty path yields an empty URL. Otherwise only the last path
            // segment is kept, so the path /x/abc.pdf gives the prefix followed by /abc.pdf.
            if (uri == null || string.IsNullOrEmpty(uri.Path))
            {
                return "";
            }

            return $"{DatabaseManager.AttachmentIdPrefix}/{new File(uri.Path).Name}";
        }

        [System.Security.SecuritySafeCritical]
        protected virtual IDataStore GetDataStore()
        {
            // Creates a new data store for each lookup; a subclass can override this to supply
            // another one.
            return new LocalDataStore();
        }
    }
}
