/*
 * Holds the outcome of one file pick: a result code plus the picked file's name, content type,
 * temporary path, size and source. ToAttachment turns an Ok result into a normal attachment stored
 * on the phone, filling in a timestamp name when needed and making the extension and MIME type
 * agree. Dispose deletes the temporary file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.Data;
using Unity;

namespace BelriVo.Core.Common.Files
{
    public class FilePickResult : IDisposable
    {
        public FilePickResultCode ResultCode { get; set; }

        public string DisplayName { get; set; }

        public string ContentType { get; set; }

        public string TemporaryPath { get; set; }

        public long Size { get; set; }

        public string SourceUri { get; set; }

        public void Dispose()
        {
            DeleteTemporaryFile();
        }

        /// <summary>
        /// Does nothing for a null or empty path, and skips a path that resolves to no file.
        /// </summary>
        private async Task DeleteTemporaryFile()
        {
            if (!string.IsNullOrEmpty(TemporaryPath))
            {
                var tempFile = await LocalStorage.GetFileFromPathAsync(TemporaryPath);
                tempFile?.Delete();
            }
        }

        /// <summary>
        /// Only ResultCode Ok is accepted; any other code throws ArgumentException.
        /// </summary>
        public virtual IAttachment ToAttachment(AttachmentBuilder builder)
        {
            if (ResultCode != FilePickResultCode.Ok)
            {
                throw new ArgumentException("ResultCode must be Ok.");
            }

            var fileName = DisplayName;
            var mimeType = ContentType;

            if (string.IsNullOrEmpty(fileName))
            {
                // With no display name, the local time becomes the name as a 14-digit stamp from
                // year down to second, without an extension.
                fileName = DateTime.Now.ToString("yyyyMMddHHmmss");
            }

            // If the name has no extension, a vague MIME type is replaced by the default type and
            // the name stays without an extension, while a clear type supplies the extension. If
            // the name has an extension but the type is vague, the type is looked up from the
            // extension. A clear type with an extension is kept as is.
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                if (IsUnclearMimeType(mimeType))
                {
                    mimeType = MimeType.DefaultMimeType;
                }
                else
                {
                    fileName += MimeType.GuessExtensionFromMimeType(mimeType);
                }
            }
            else if (IsUnclearMimeType(mimeType))
            {
                mimeType = DependencyManager.Instance.Container.Resolve<IMimeUtils>().GetMimeTypeByExtension(fileName);
            }

            // Size is cast to int for both Size and SourceSize; in an unchecked context, a value
            // above int.MaxValue wraps instead of throwing.
            return builder.FileName(fileName)
                .IsReceived(true)
                .IsSizeOver(false)
                .MimeType(mimeType)
                .Size((int) Size)
                .SourceSize((int) Size)
                .StorageType(StorageType.PHONE)
                .Type(AttachmentType.NORMAL)
                .Build();
        }

        private static bool IsUnclearMimeType(string mimeType)
        {
            return string.IsNullOrEmpty(mimeType) || mimeType.Contains("*");
        }
    }
}
