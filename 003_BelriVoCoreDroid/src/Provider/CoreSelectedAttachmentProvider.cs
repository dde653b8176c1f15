/*
 * Opens a saved attachment in another app. Provide resolves the attachment's URL to a local file
 * path and turns that path into a FileProvider content URI under AUTHORITY. It then builds a view
 * intent that carries the share MIME type and URI grants, and starts it from the application
 * context. Both Provide overloads follow this path and differ only in where the URL and the
 * attachment come from.
 */
#nullable enable
using System.Threading.Tasks;
using Java.IO;
using Android.Content;
using Android.Media;
using Android.Net;
using AndroidX.Core.Content;
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.Attachments;
using Java.Lang;
using Application = global::Android.App.Application;

namespace BelriVo.Core.Droid.Provider
{
    public class CoreSelectedAttachmentProvider : ISelectedAttachmentProvider
    {
        /// <summary>
        /// Authority passed to FileProvider.GetUriForFile; a subclass overrides it with the
        /// authority of its provider.
        /// </summary>
        protected virtual string AUTHORITY => "";

        /// <summary>
        /// Provide Selected Attachment to OtherApps for Viewing
        /// </summary>
        /// <param name="attachment"></param>
        public async Task Provide(global::BelriVo.Core.DataStore.IAttachment attachment)
        {
            try
            {
                var absolutePath = await GetAbsolutePath(attachment.Url!);
                var intent = await CreateIntentForProvideAttachment(absolutePath, attachment);
                StartActivityInternal(intent);
            }
            catch (FileNotFoundException)
            {
                throw;
            }
        }

        public async Task Provide(IAttachmentHolder attachment)
        {
            try
            {
                var absolutePath = await GetAbsolutePath(attachment.AttachmentBehavior.Url);
                var intent = await CreateIntentForProvideAttachment(absolutePath, attachment.AttachmentBehavior.Attachment);
                StartActivityInternal(intent);
            }
            catch (FileNotFoundException)
            {
                throw;
            }
        }

        protected virtual void StartActivityInternal(Intent intent)
        {
            try
            {
                Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                QLMessage.Show(Application.Context.Resources!.GetString(Resource.String.notification_no_app_found));
            }
        }

        /// <summary>
        /// Runs the URI conversion synchronously and wraps the result in a task.
        /// </summary>
        protected virtual Task<Uri> GetContentUri(string savedFilePath) => TaskUtil.RunSync<Uri>(
            () =>
            {
                var file = new Java.IO.File(savedFilePath);
                return FileProvider.GetUriForFile(Application.Context, AUTHORITY, file);
            });

        protected virtual async Task<string> GetAbsolutePath(string path)
        {
            var savedFilePath = await LocalStorage.GetFilePathAsync(path, false);
            return savedFilePath;
        }

        //指定したURLによって有効なデータタイプを参照してsetDataAndTypeで設定する
        private async Task<Intent> CreateIntentForProvideAttachment(string savedFilePath, IAttachment attachment)
        {
            var uri = await GetContentUri(savedFilePath);

            var mimeType = AttachmentFileExtension.GetMimeTypeForShare(attachment);

#pragma warning disable CA1416 // API level: MinApiLevel=15, CompileSdk=31
            var intent = new Intent(Intent.ActionView);
            // The normalizing setter lowercases the MIME type and the URI scheme, which Android
            // intent matching compares case-sensitively.
            intent.SetDataAndTypeAndNormalize(uri, mimeType);
            // The grants let the receiving app read and write through the content URI; NewTask is
            // required because the activity is started from the application context.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.NewTask);
#pragma warning restore CA1416 // API level: MinApiLevel=15, CompileSdk=31

            return intent;
        }
    }
}
