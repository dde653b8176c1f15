/*
 * Starts or cancels a backup, and starts the service for a storage type, file name and elapsed
 * time.
 */
namespace DRARINIX.InAppBackup
{
    public interface IInAppBackupAction
    {
        void StartBackup();
        void Cancel();
        void StartService(BackupRestoreStorageType type, string filename, double elapsedTime);
    }
}
