/*
 * Starts the in-app backup/restore screen from the current activity and closes that activity. It
 * can also show a failure dialog whose message depends on whether a restore or a backup was
 * running.
 */
using Android.App;
using Android.Content;
using DRARINIX.InAppBackup;

namespace DRARINIX.Common.Droid.InAppBackup
{
    public class BackupRestoreSplash_Android : IBackupRestoreSplash
    {
        public void StartBackupRestorePage(string type)
        {
            // The target activity receives the operation type under the "type" extra.
            Intent intent = new Intent(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity, typeof(CommonInAppBackupRestoreActivity));
            intent.PutExtra("type", type);
            // SingleTop with ClearTop reuses an existing instance of the target already in the
            // back stack and removes the activities above it, instead of stacking a second copy.
            intent.SetFlags(ActivityFlags.SingleTop|ActivityFlags.ClearTop);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
            // Finish runs after StartActivity, so the calling screen drops out of the back stack.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Finish();
        }

        public void ShowErrorDialog(string type)
        {
            // Any value other than exactly "restore" gets the backup message.
            string message = type == "restore" ? DRARINIX.Resources.DrarinixResources.RestoreFailRunningInAppBackup : DRARINIX.Resources.DrarinixResources.BackupFailRunningInAppBackup;
			DuringMigrationAlertMessageDialogFragment.ShowMessageDialog(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.FragmentManager, message);
        }
    }
}
