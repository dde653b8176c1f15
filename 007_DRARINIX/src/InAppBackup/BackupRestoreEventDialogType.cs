/*
 * Names which buttons a backup or restore event dialog offers.
 */
namespace DRARINIX.InAppBackup
{
    public enum BackupRestoreEventDialogType
    {
        None, Ok, OkCancel
    }
}
