// Stand-in for Plugin.Permissions.Abstractions (IPermissions, Permission, PermissionStatus): not the real library.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Contacts,
        Phone,
        Photos,
        Sms,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        bool OpenAppSettings();
    }
}
