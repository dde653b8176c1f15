/*
 * Carries one folder's id together with its unread and total message counts.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フォルダのメール件数
    /// </summary>
    public interface IFolderMessageCount
    {
        long FolderId { get; }

        int UnreadCount { get; }

        int MessageCount { get; }
    }
}
