/*
 * Tells whether the app was launched from a notification.
 */
namespace DRARINIX.InAppBackup
{
    public interface IInAppBackupInfo
    {
        bool IsLaunchFromNotification();
    }
}
