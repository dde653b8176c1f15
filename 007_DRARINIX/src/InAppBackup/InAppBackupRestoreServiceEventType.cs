/*
 * Cancel is 0 and Init 1, so a default-initialized value reads as Cancel.
 */
namespace DRARINIX.InAppBackup
{
    public enum InAppBackupRestoreServiceEventType
    {
        Cancel,
        Init
    }
}
