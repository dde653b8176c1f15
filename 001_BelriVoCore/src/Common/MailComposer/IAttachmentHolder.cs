using BelriVo.Core.DataStore;
using Xamarin.Forms;

namespace BelriVo.Core.Common.MailComposer
{
    /// <summary>
    /// Extra operations on an attachment being composed. Attachment is null for message
    /// attachments, so callers check it before use.
    /// </summary>
    public interface IAttachmentBehavior
    {
        /// <summary>
        /// 添付ファイル。
        /// PickFileResultのみ実装、MessageAttachmentはnull。
        /// </summary>
        IAttachment Attachment { get; }

        /// <summary>
        /// Urlにあるファイルが内部ファイルか
        /// </summary>
        bool IsNeedToSave { get; }

        /// <summary>
        /// URL
        /// </summary>
        string Url { get; }

        /// <summary>
        /// 添付ファイルを内部ストレージにコピーをします。
        /// </summary>
        /// <returns>The to internal storage.</returns>
        /// <param name="url">URL.</param>
        System.Threading.Tasks.Task CopyToInternalStorage(string url);

        /// <summary>
        /// 一時ファイルを削除する
        /// </summary>
        System.Threading.Tasks.Task RemoveTemporaryFile();
    }

    /// <summary>
    /// Pairs an attachment with its behavior. The behavior can be set, so it can be swapped after
    /// the holder is created.
    /// </summary>
    public interface IAttachmentHolder
    {
        /// <summary>
        /// 添付ファイル
        /// </summary>
        IAttachment Attachment { get; }

        /// <summary>
        /// 添付ファイル付帯操作。
        /// </summary>
        IAttachmentBehavior AttachmentBehavior { get; set; }
    }
}
