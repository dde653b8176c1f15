using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フォルダモデル
    /// </summary>
    public interface IFolder
    {
        /// <summary>
        /// フォルダID
        /// </summary>
        long FolderId { get; }

        /// <summary>
        /// フォルダ名
        /// </summary>
        string FolderName { get; }

        /// <summary>
        /// フォルダの種別
        /// </summary>
        FolderType FolderType { get; }

        /// <summary>
        /// Unread count reported by the server, kept apart from the local unread count.
        /// </summary>
        int RemoteUnreadCount { get; }

        /// <summary>
        /// フォルダが所属するアカウントのId
        /// </summary>
        int AccountId { get; }

        /// <summary>
        /// IMAP UIDVALIDITY; when it changes, stored uids of this folder no longer match the
        /// server.
        /// </summary>
        long UidValidity { get; }

        /// <summary>
        /// メールグループの機能が適用されているフォルダの場合はtrue。
        /// </summary>
        bool IsMailGroupMode { get; }

        /// <summary>
        /// 同期が有効なフォルダの場合はtrue。
        /// </summary>
        bool IsSyncEnabled { get; }

        /// <summary>
        /// Turns the model into its plain data form.
        /// </summary>
        FolderData ToFolderData();
    }
}
