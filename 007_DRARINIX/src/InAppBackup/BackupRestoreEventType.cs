namespace DRARINIX.InAppBackup
{
    public enum BackupRestoreEventType
    {
        Success, Fail
    }
}
