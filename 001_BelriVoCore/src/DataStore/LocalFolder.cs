/*
 * Presents a data-layer folder record as an IFolder, reading each property from the record on
 * every access. Only FolderType is translated, from its stored form to the FolderType enum through
 * FolderTypeUtil; the other values pass through. The constructor keeps the record by reference and
 * ToFolderData returns it, so LocalFolderBuilder and data-layer callers work on the same object
 * this wrapper reads.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フォルダだよ。
    /// </summary>
    public class LocalFolder : IFolder
    {
        /// <summary>
        /// Getter-only, so the wrapper stays bound to the record given to the constructor.
        /// </summary>
        private Data.FolderData _folderData { get; }

        /// <summary>
        /// フォルダIDだよ。
        /// </summary>
        public long FolderId
        {
            get
            {
                return _folderData.FolderId;
            }
        }

        /// <summary>
        /// フォルダ名だよ。
        /// </summary>
        public string FolderName
        {
            get
            {
                return _folderData.FolderName;
            }
        }

        /// <summary>
        /// フォルダ種別だよ。
        /// </summary>
        public FolderType FolderType
        {
            get
            {
                // Converted on every read, so the record keeps its stored form and
                // LocalFolderBuilder writes it back through FolderTypeUtil.FromFolderType.
                return FolderTypeUtil.ToFolderType(_folderData.FolderType);
            }
        }

        /// <summary>
        /// 未読数だよ。
        /// </summary>
        public int RemoteUnreadCount
        {
            get
            {
                // The count held in the record, returned as is; per-folder unread and message
                // totals are carried separately by LocalFolderMessageCount.
                return _folderData.RemoteUnreadCount;
            }
        }

        /// <summary>
        /// アカウントIDだよ。
        /// </summary>
        public int AccountId
        {
            get
            {
                return _folderData.AccountId;
            }
        }

        /// <summary>
        /// フォルダの一意性を保証するための値だよ。
        /// </summary>
        public long UidValidity
        {
            get
            {
                // Returned as stored; no check or conversion happens here.
                return _folderData.UidValidity;
            }
        }

        /// <summary>
        /// グループモードだよ。
        /// </summary>
        public bool IsMailGroupMode
        {
            get
            {
                return _folderData.IsMailGroupMode;
            }
        }

        /// <summary>
        /// フォルダ同期を許可するかどうかだよ。
        /// </summary>
        public bool IsSyncEnabled { get; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="data">フォルダ情報を持つオブジェクトだよ。</param>
        public LocalFolder(Data.FolderData data)
        {
            // The record is stored without a null check, so a null record throws on the first
            // property read.
            _folderData = data;
        }

        /// <summary>
        /// フォルダ情報を持つオブジェクトを返すよ。
        /// </summary>
        /// <returns>フォルダ情報を持つオブジェクトだよ。</returns>
        public Data.FolderData ToFolderData()
        {
            // Returns the same record this wrapper reads, not a copy made here.
            return _folderData;
        }
    }
}
