/*
 * Starts a restore from a path with an elapsed time, cancels it, or starts the service.
 */
namespace DRARINIX.InAppBackup
{
    public interface IInAppRestoreAction
    {
        void StartRestore(string path, double elapsedTime);
        void Cancel();
        void StartService(BackupRestoreStorageType type);
    }
}
