/*
 * Granted is 0 and Canceled 1; Success and Fail are aliases sharing those values.
 */
namespace DRARINIX.InAppBackup
{
    public enum ExternalStoragePermissionEventType
    {
        Granted, Canceled, Success = Granted, Fail = Canceled
    }
}
