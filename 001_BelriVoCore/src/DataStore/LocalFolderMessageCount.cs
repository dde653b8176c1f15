/*
 * Read-only view of a data-layer record holding one folder's id with its unread and total message
 * counts; each property reads the wrapped record on every access. Unlike the other wrappers in
 * this namespace, it offers no method to return the record.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フォルダメッセージ数だよ。
    /// </summary>
    public class LocalFolderMessageCount : IFolderMessageCount
    {
        /// <summary>
        /// Getter-only, assigned once in the constructor.
        /// </summary>
        private Data.FolderMessageData _data { get; }

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="data">フォルダメッセージ数情報を持つオブジェクトだよ。</param>
        public LocalFolderMessageCount(Data.FolderMessageData data)
        {
            // Stored as given; a null record throws on the first property read.
            _data = data;
        }

        /// <summary>
        /// フォルダIDだよ。
        /// </summary>
        public long FolderId
        {
            get
            {
                return _data.FolderId;
            }
        }

        /// <summary>
        /// 未読数だよ。
        /// </summary>
        public int UnreadCount
        {
            get
            {
                return _data.UnreadCount;
            }
        }

        /// <summary>
        /// メッセージ数だよ。
        /// </summary>
        public int MessageCount
        {
            get
            {
                return _data.MessageCount;
            }
        }
    }
}
