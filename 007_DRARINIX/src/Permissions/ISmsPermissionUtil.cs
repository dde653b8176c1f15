/*
 * Reports separately whether the receive-SMS and read-SMS permissions are granted.
 */
namespace DRARINIX.Permissions
{
    public interface ISmsPermissionUtil
    {
        bool IsReceiveSmsPermissionGranted();
        bool IsReadSmsPermissionGranted();
    }
}
