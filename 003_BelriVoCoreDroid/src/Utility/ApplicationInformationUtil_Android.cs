/*
 * Reads version data of the running app from the package manager, fetching the package info anew
 * on each call and converting the long version code to text where needed.
 */
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.Content.PM;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.Droid.Utility
{
    public class ApplicationInformationUtil_Android : IApplicationInformationUtil
    {
        private Context _context;
        
        public ApplicationInformationUtil_Android(Context context)
        {
            _context = context;
        }

        public string GetInternalVersion()
        {
            return GetLongInternalVersion().ToString();
        }

        public long GetLongInternalVersion()
        {
            // PackageInfoCompat returns the full long version code on every API level.
            return PackageInfoCompat.GetLongVersionCode(GetPackageInfo());
        }

        public string GetVersionName()
        {
            return GetPackageInfo().VersionName;
        }

        public bool IsDefaultVersion()
        {
            // This returns true only when the version code equals exactly 15001.
            return GetLongInternalVersion() == 15001L;
        }

        private PackageInfo GetPackageInfo()
        {
            return _context.PackageManager.GetPackageInfo(_context.PackageName, 0);
        }
    }
}
