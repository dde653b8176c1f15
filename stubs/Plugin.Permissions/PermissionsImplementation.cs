// Stand-in for Plugin.Permissions (CrossPermissions, PermissionsImplementation): not the real library.
// A permission group is Granted when the platform grants each of its Android permissions (CheckSelfPermission);
// a request asks the platform through the current activity and waits for its OnRequestPermissionsResult; the
// rationale is the platform's answer too; the app's settings are the platform's app details screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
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

        const int RequestCode = 24;
        readonly object _gate = new object();
        TaskCompletionSource<bool> _pending;

        static bool Granted(string name) => Android.App.Application.Context.CheckSelfPermission(name) == Android.Content.PM.Permission.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(Names[permission].All(Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);

        /// <summary>Asks the platform (the current activity's RequestPermissions) for the permissions not granted yet and
        /// waits for its answer, which comes back through OnRequestPermissionsResult.</summary>
        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions.Distinct())
                results[permission] = await CheckPermissionStatusAsync(permission);
            var asked = results.Where(r => r.Value != PermissionStatus.Granted).SelectMany(r => Names[r.Key]).Distinct().ToArray();
            var activity = CrossCurrentActivity.Current.Activity;
            if (asked.Length == 0 || activity == null)
                return results;
            var pending = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_gate)
                _pending = pending;
            activity.RequestPermissions(asked, RequestCode);
            await pending.Task;
            foreach (var permission in results.Keys.ToList())
                results[permission] = await CheckPermissionStatusAsync(permission);
            return results;
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            return Task.FromResult(activity != null && Names[permission].Any(activity.ShouldShowRequestPermissionRationale));
        }

        /// <summary>Opens the app's details screen of the phone's settings (where the user allows its permissions).</summary>
        public bool OpenAppSettings()
        {
            var context = Android.App.Application.Context;
            context.StartActivity(new Android.Content.Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + context.PackageName))
                .AddFlags(Android.Content.ActivityFlags.NewTask | Android.Content.ActivityFlags.NoHistory));
            return true;
        }

        /// <summary>The platform's answer to a request: the waiting request goes on.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
            TaskCompletionSource<bool> pending;
            lock (_gate)
            {
                pending = _pending;
                _pending = null;
            }
            pending?.TrySetResult(true);
        }
    }
}
