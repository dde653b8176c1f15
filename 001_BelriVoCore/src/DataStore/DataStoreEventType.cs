/*
 * Kinds of data store change event: add, delete and update for messages and for folders, plus
 * message moves.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// DataStore更新後通知イベントを受け取る処理
    /// </summary>
    public enum DataStoreEventType
    {
        AddMessages,

        DeleteMessages,

        UpdateMessages,

        MoveMessages,

        AddFolders,

        DeleteFolders,

        UpdateFolders
    }
}
