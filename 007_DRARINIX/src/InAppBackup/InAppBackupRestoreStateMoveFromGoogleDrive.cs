using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// GoogleDriveからの移動を行う状態: the newest backup in the Drive's backup folder is restored.
    /// </summary>
    public class InAppBackupRestoreStateMoveFromGoogleDrive : InAppBackupRestoreStateMoveFromSdCard
    {
        protected override async Task<bool> CopyBackupAsync(Stream to)
        {
            var serviceManager = await GoogleDriveUtility.GetServiceManagerAsync();
            var mailFolder = serviceManager?.GetFolder("aumail", "root");
            var backupFolder = mailFolder == null ? null : serviceManager.GetFolder("Backup", mailFolder.Id);
            // The names carry the time of the backup (backup_yyyyMMddHHmmss.dat), so the greatest is the newest.
            var newest = backupFolder == null ? null : serviceManager.FindFiles(backupFolder).OrderByDescending(file => file.Name).FirstOrDefault();
            if (newest == null)
            {
                return false;
            }
            await serviceManager.DownloadFileAsync(newest, to);
            return true;
        }
    }
}
