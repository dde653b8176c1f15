/*
 * Builds a user-agent string from the running app's package name, its version name, a fixed type
 * code and the device model.
 */
using Android.App;
using Android.OS;
using DRARINIX.ImapProvisioning;
using System;

namespace DRARINIX.Common.Droid.ImapProvisioning
{
    public class AndroidServerConfigurationUtil : IServerConfigurationUtil
    {
        /// <summary>
        /// ユーザーエージェントを作る
        /// {PackageName}_ver{Version},{Email Type SP or ML or EX},{PhoneModel}
        /// </summary>
        /// <returns></returns>
        public string GenerateUserAgent()
        {
            var app = Application.Context;

            var packageName = app.PackageName;
            var info = app.PackageManager.GetPackageInfo(packageName, 0);
            // Dots are removed, so a version name of 1.2.3 gives ver123, and a null version name
            // leaves the version part empty in the string.
            var version = info.VersionName?.Replace(".", "");

            var model = Build.Model;
            var emailType = "SP";

            return $"{packageName}_ver{version},{emailType},{model}";
        }
    }
}
