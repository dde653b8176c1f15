/*
 * Checks a runtime permission through the permissions plugin and asks the user only when it is not
 * already granted, then reports whether it ended up granted.
 */
using System.Threading.Tasks;
using BelriVo.Core.Logging;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace BelriVo.Core.UI.Utility
{
    public class PermissionChecker : IPermissionChecker
    {
        const string LogTag = "PermissionChecker";

        public async Task<bool> RequestPermissionAsync(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (status != PermissionStatus.Granted)
            {
                // The request result is keyed by permission type.
                var result = await CrossPermissions.Current.RequestPermissionsAsync(permission);

                if (result.ContainsKey(permission))
                {
                    status = result[permission];
                }
                else
                {
                    // If the reply lacks the requested key, the earlier non-granted status is
                    // kept, so the result is false.
                    Logging.Logging.Error(LogTag, "Permission type doesn't match.");
                }
            }

            return (status == PermissionStatus.Granted) ? true : false;
        }
    }
}
