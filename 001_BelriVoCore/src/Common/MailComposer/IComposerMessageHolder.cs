using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Common.Files;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.MailComposer
{
    /// <summary>
    /// Source message for the composer, such as a reply or forward.
    /// </summary>
    public interface IComposerMessageHolder
    {
        /// <summary>
        /// メッセージ ID
        /// </summary>
        long MessageId { get; }

        /// <summary>
        /// Message last loaded by GetMessageAsync. It may be null before that call.
        /// </summary>
        IMessage CachedMessage { get; }

        /// <summary>
        /// メッセージを取得するメソッド。
        /// 引数に与えたデータストアから取る。
        /// </summary>
        Task<IMessage> GetMessageAsync(CommonDataStore dataStore);

        /// <summary>
        /// Gets the body async.
        /// </summary>
        Task<string> GetBodyAsync();

        /// <summary>
        /// Extract the attachments.
        /// </summary>
        IEnumerable<FilePickResult> ExtractAttachments();

        /// <summary>
        /// Exist if has attachment
        /// </summary>
        Task<bool> HasAttachment();
    }
}
