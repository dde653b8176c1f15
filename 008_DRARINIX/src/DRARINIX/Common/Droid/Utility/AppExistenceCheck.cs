/*
 * Reports whether a package with the given name is installed by asking the package manager for its
 * application info.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Work;
using BelriVo.Core.Logging;

namespace DRARINIX.Common.Droid.Utility
{
    public class AppExistenceCheck : IAppExistenceCheck
    {
        private const string LogTag = "AppExistenceCheck";

        private readonly Context _androidContext;

        public AppExistenceCheck(Context androidContext)
        {
            _androidContext = androidContext;
        }

        public bool IsAppExist(string packageName)
        {
            try
            {
                // Only whether the lookup succeeds matters, and the returned info is thrown away.
                var info = _androidContext.PackageManager.GetApplicationInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                // A missing package surfaces as NameNotFoundException and becomes false, while any
                // other exception propagates.
                return false;
            }
        }
    }
}
