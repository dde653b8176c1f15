/*
 * Folder kinds for message-move tasks: standard mailbox roles plus user-made, local, old and null.
 */
namespace BelriVo.Core.Data
{
    public enum FolderTypeToMoveMessageTask
    {
        All,
        Archive,
        Drafts,
        Flagged,
        Junk,
        Sent,
        Trash,
        Inbox,
        UserMade,
        Null,
        LocalBox,
        OldBox,
    }
}
