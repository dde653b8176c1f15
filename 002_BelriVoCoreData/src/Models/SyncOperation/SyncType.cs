/*
 * Sync kinds: add, move and delete for messages and folders, plus flag setting.
 */
namespace BelriVo.Core.Data.Models.SyncOperation
{
    public enum SyncType
    {
        AddMessage,
        MoveMessage,
        DeleteMessage,
        AddFolder,
        MoveFolder,
        DeleteFolder,
        SetFlag,
    }
}
