/*
 * Starts the backup size check by enqueueing work for BackupSizeCheckService with the application
 * context, using the overload that clears any preset size action.
 */
using Android.Content;

namespace DRARINIX.Common.Droid.Backup
{
    public class BackupSizeCheckAction
    {
        public void StartBackupSizeCheck(IBackupSizeCheckContextWrapper context)
        {
            Intent intent = new Intent(context.ApplicationContext, typeof(BackupSizeCheckService));
            BackupSizeCheckService.EnqueueWork(context.ApplicationContext, intent);
        }
    }
}
