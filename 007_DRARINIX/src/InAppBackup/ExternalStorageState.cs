/*
 * PermissionRequired is 0, Available 1, Unavailable 2; Mounted, NotReady and StorageClosed alias
 * them, so NotReady == PermissionRequired.
 */
namespace DRARINIX.InAppBackup
{
    public enum ExternalStorageState
    {
        PermissionRequired, Available, Unavailable, Mounted = Available, NotReady = PermissionRequired, StorageClosed = Unavailable
    }
}
