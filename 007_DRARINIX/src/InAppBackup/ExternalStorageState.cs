namespace DRARINIX.InAppBackup
{
    public enum ExternalStorageState
    {
        PermissionRequired, Available, Unavailable
    }
}
