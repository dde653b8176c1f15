/*
 * Success is 0, Fail 1, Cancel 2; Result and Complete equal Success and Error equals Fail.
 */
namespace DRARINIX.InAppBackup
{
    public enum BackupRestoreEventType
    {
        Success, Fail, Cancel, Result = Success, Complete = Success, Error = Fail
    }
}
