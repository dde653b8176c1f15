/*
 * Registers an exported activity under a fixed Android name and theme, reachable through a custom
 * intent action, with all of its behaviour inherited unchanged from the common base class.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace DRARINIX.GooglePlay
{
    /// <summary>
    /// The listed configuration changes let the activity handle rotation and screen-size changes
    /// itself instead of being recreated.
    /// </summary>
    [Activity(
        Name = "com.drarinix.android.elralio.AcquirePermissionActivity",
        Theme = "@style/MyTheme",
        MainLauncher = false,
        ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize
                            | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize),
        Exported = true)]
    [IntentFilter(new[] { "com.drarinix.android.elralio.acquire_permission" })]
    public class AcquirePermissionActivity : DRARINIX.Common.Droid.AcquirePermissionActivity
    {
    }
}
