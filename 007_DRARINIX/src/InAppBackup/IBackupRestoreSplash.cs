/*
 * Opens the backup or restore page, or shows an error dialog, for a type string.
 */
namespace DRARINIX.InAppBackup
{
    public interface IBackupRestoreSplash
    {
        void StartBackupRestorePage(string type);
        void ShowErrorDialog(string type);
    }
}
