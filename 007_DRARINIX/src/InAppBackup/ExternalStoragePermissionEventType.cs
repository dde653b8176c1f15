namespace DRARINIX.InAppBackup
{
    public enum ExternalStoragePermissionEventType
    {
        Granted, Canceled
    }
}
