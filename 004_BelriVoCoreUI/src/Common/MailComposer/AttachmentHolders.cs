using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.MailComposer
{
    /// <summary>
    /// An attachment of the composer together with what still has to be done with its file.
    /// </summary>
    public class AttachmentHolder : IAttachmentHolder
    {
        public IAttachment Attachment => AttachmentBehavior.Attachment;

        public IAttachmentBehavior AttachmentBehavior { get; set; }

        public AttachmentHolder(IAttachment attachment, IAttachmentBehavior behavior)
        {
            AttachmentBehavior = behavior;
        }
    }

    /// <summary>
    /// File helpers shared by the attachment behaviors. Attachment urls are paths in the app's
    /// local storage.
    /// </summary>
    public static class AttachmentBehavior
    {
        public static Task<string> GetAbsoluteFilePath(string url, bool createIfNotExists)
        {
            return LocalStorage.GetFilePathAsync(url, createIfNotExists);
        }

        /// <summary>
        /// A new attachment with the same description as the given one; the store gives it its
        /// own url when it is added to a message.
        /// </summary>
        internal static IAttachment CopyDescription(IAttachment attachment)
        {
            return new AttachmentBuilder()
                .FileName(attachment.FileName)
                .MimeType(attachment.MimeType)
                .Size(attachment.Size)
                .SourceSize(attachment.SourceSize)
                .Type(attachment.Type)
                .ContentId(attachment.ContentId)
                .IsReceived(true)
                .Build();
        }
    }

    /// <summary>
    /// An attachment already stored with the message: nothing to save or clean up.
    /// </summary>
    public class SavedAttachmentHolder : IAttachmentBehavior
    {
        public IAttachment Attachment { get; }

        public bool IsNeedToSave => false;

        public string Url => Attachment?.Url;

        public SavedAttachmentHolder(IAttachment attachment)
        {
            Attachment = attachment;
        }

        public static IAttachmentHolder NewAttachmentHolder(IAttachment attachment)
        {
            return new AttachmentHolder(attachment, new SavedAttachmentHolder(attachment));
        }

        public Task CopyToInternalStorage(string url)
        {
            return Task.CompletedTask;
        }

        public Task RemoveTemporaryFile()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// An attachment of another message (forward, copy edit): its file is copied for the new
    /// message when the draft is saved.
    /// </summary>
    public class ForwardedAttachmentHolder : IAttachmentBehavior
    {
        private readonly IAttachment _source;

        public IAttachment Attachment { get; }

        public bool IsNeedToSave => true;

        public string Url => _source.Url;

        private ForwardedAttachmentHolder(IAttachment source, IAttachment attachment)
        {
            _source = source;
            Attachment = attachment;
        }

        public static IAttachmentHolder NewAttachmentHolder(IAttachment source)
        {
            var attachment = AttachmentBehavior.CopyDescription(source);
            return new AttachmentHolder(attachment, new ForwardedAttachmentHolder(source, attachment));
        }

        public Task CopyToInternalStorage(string url)
        {
            return LocalStorage.CopyFileAsync(_source.Url, url);
        }

        public Task RemoveTemporaryFile()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A file the user picked: it sits in a temporary file until the draft is saved, then it is
    /// copied into the store and the temporary file goes.
    /// </summary>
    public class PickedAttachmentHolder : IAttachmentBehavior
    {
        private readonly FilePickResult _pickResult;

        public IAttachment Attachment { get; }

        public bool IsNeedToSave => true;

        public string Url => _pickResult.TemporaryPath;

        private PickedAttachmentHolder(FilePickResult pickResult, IAttachment attachment)
        {
            _pickResult = pickResult;
            Attachment = attachment;
        }

        public static IAttachmentHolder NewAttachmentHolder(CommonDataStore dataStore, IAccount account, FilePickResult pickResult)
        {
            var attachment = dataStore.GetAttachmentBuilder(account)
                .FileName(pickResult.DisplayName)
                .MimeType(pickResult.ContentType)
                .Size((int)pickResult.Size)
                .SourceSize((int)pickResult.Size)
                .Type(AttachmentType.NORMAL)
                .IsReceived(true)
                .Build();
            return new AttachmentHolder(attachment, new PickedAttachmentHolder(pickResult, attachment));
        }

        public async Task CopyToInternalStorage(string url)
        {
            using (var source = File.OpenRead(_pickResult.TemporaryPath))
            using (var dest = await LocalStorage.GetWritableStreamAsync(url))
            {
                await source.CopyToAsync(dest);
                await dest.FlushAsync();
            }
        }

        public Task RemoveTemporaryFile()
        {
            if (!string.IsNullOrEmpty(_pickResult.TemporaryPath) && File.Exists(_pickResult.TemporaryPath))
            {
                File.Delete(_pickResult.TemporaryPath);
            }
            return Task.CompletedTask;
        }
    }
}
