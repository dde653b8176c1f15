using Android.App;
using Android.Content;
using BelriVo.Core.Common.Utility;
using BelriVo.Core;
using BelriVo.Core.Droid.Provider;
using System.IO;
using IPath = System.IO.Path;

namespace DRARINIX.GooglePlay.Provider
{
    /// <summary>
    /// AndroidManifest.xmlにproviderに登録されるprovider
    /// </summary>
    [ContentProvider(
        new[] { AUTHORITIES },
        Name = "com.drarinix.android.aumail.BelrivoCoreFileProvider",
        Exported = false,
        GrantUriPermissions = true)]
    [MetaData("android.support.FILE_PROVIDER_PATHS", Resource = "@xml/file_paths")]
    public class DRARINIXFileProvider : CoreFileProvider
    {
        /// <summary>
        /// AndroidManifest.xmlのproviderの属性
        /// </summary>
        public  new const string AUTHORITIES = "com.drarinix.android.aumail.fileProvider";
    }
}
