/*
 * Declares the store build's backup-and-restore activity, exported, single-task and removed from
 * recents. Its behaviour is inherited from the common base, and it overrides only the hook that
 * starts Xamarin.Forms.
 */
using Android.App;
using Android.Content.PM;
using Xamarin.Forms;

namespace DRARINIX.GooglePlay
{
    [Activity(
        Name = "com.drarinix.android.elralio.InAppBackupRestoreActivity",
        Theme = "@style/MyTheme.Main",
        MainLauncher = false,
        AutoRemoveFromRecents = true,
        ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.ScreenSize
                            | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize),
        LaunchMode = LaunchMode.SingleTask,
        Exported = true)]
    public class InAppBackupRestoreActivity : DRARINIX.Common.Droid.InAppBackupRestoreActivity
    {
        protected override void InitializeXamarinFormsInternal(Android.OS.Bundle savedInstanceState)
        {
            // Forms.Init must run before any Forms page is created. It receives the saved-state
            // bundle, which is null on a fresh launch.
            Forms.Init(this, savedInstanceState);
        }
    }
}
