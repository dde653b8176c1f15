// Stand-in for Plugin.Permissions (CrossPermissions, PermissionsImplementation): not the real library.
// This host has no dialog through which the user could grant a permission, so a permission is Denied
// until the platform reports it granted through OnRequestPermissionsResult; a request answers at once
// with the current statuses; after a denied request the rationale should be shown, as Android says.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        // The Android permission names behind each group.
        static readonly Dictionary<Permission, string[]> Names = new Dictionary<Permission, string[]>
        {
            [Permission.Contacts] = new[] { "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS", "android.permission.GET_ACCOUNTS" },
            [Permission.Phone] = new[] { "android.permission.READ_PHONE_STATE", "android.permission.CALL_PHONE" },
            [Permission.Photos] = new[] { "android.permission.READ_EXTERNAL_STORAGE" },
            [Permission.Sms] = new[] { "android.permission.SEND_SMS", "android.permission.RECEIVE_SMS", "android.permission.READ_SMS" },
            [Permission.Storage] = new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" },
        };

        readonly HashSet<string> _granted = new HashSet<string>();
        readonly HashSet<Permission> _denied = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_granted)
                return Task.FromResult(Names[permission].All(_granted.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions.Distinct())
            {
                results[permission] = await CheckPermissionStatusAsync(permission);
                if (results[permission] == PermissionStatus.Denied)
                    lock (_granted)
                        _denied.Add(permission);
            }
            return results;
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            lock (_granted)
                return Task.FromResult(_denied.Contains(permission));
        }

        /// <summary>There is no settings screen to open here.</summary>
        public bool OpenAppSettings() => false;

        /// <summary>The platform's answer: each named permission with its result (0 granted, -1 denied).</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
            lock (_granted)
            {
                for (var i = 0; i < permissions.Length && i < grantResults.Length; i++)
                {
                    if (Convert.ToInt32(grantResults.GetValue(i)) == 0)
                        _granted.Add(permissions[i]);
                    else
                        _granted.Remove(permissions[i]);
                }
            }
        }
    }
}
