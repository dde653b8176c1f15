/*
 * Exists only to ask whether a running backup or restore should be cancelled. OnStart shows a
 * yes/no dialog. Yes, no, and cancelling the dialog all end in DoCancelBackupRestore, which
 * finishes this activity and its affinity. A confirmed cancel takes one of two paths. An in-app
 * backup is stopped through the resolved state manager. Otherwise a cancel broadcast goes to the
 * backup component, with an action chosen from the type extra.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BelriVo.Core.Droid;
using BelriVo.Core.UI.Resources;
using DRARINIX.InAppBackup;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// メール移送:送受信設定(認証なし)画面: クリック時の移送キャンセル確認ダイアログ
    /// </summary>
    [Activity(Name = ACTIVITY_CLASS_NAME, LaunchMode = LaunchMode.SingleTask, Exported = false,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize |
                               ConfigChanges.SmallestScreenSize)]
    public class BackupRestoreCancelDialogActivity : Activity, IDialogInterfaceOnCancelListener
    {
        /// <summary>
        /// The export and import setup operations build this same name from a prefix and nameof, so
        /// a rename or package change must keep them in step.
        /// </summary>
        public const string ACTIVITY_CLASS_NAME =
            "com.drarinix.android.auemail.BackupRestoreCancelDialogActivity";

        /// <summary>
        /// These extras match the "type" and "InAppBackup" userInfo entries set by the export and
        /// import setup operations.
        /// </summary>
        public const string EXTRA_KEY_TYPE = "type";
        public const string EXTRA_VALUE_EXPORT = "export";
        public const string EXTRA_VALUE_IMPORT = "import";

        private AlertDialog _dialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // If any activity of the app is currently paused, this activity closes at once without
            // showing the dialog.
            if (BelriVoCoreApplication.Instance.GetPausedActivities().Any())
            {
                Finish();
                return;
            }
            _dialog = new AlertDialog.Builder(this)
                .SetMessage(Resources.GetString(Resource.String.data_migration_confirm_cancel))
                .SetPositiveButton(AppResources.Yes, (sender, e) => DoCancelBackupRestore(true))
                .SetNegativeButton(AppResources.No, (sender, e) => DoCancelBackupRestore(false))
                .SetOnCancelListener(this)
                .Create();
            _dialog.Show();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Cancelling the dialog triggers OnCancel, which treats the stop as a "no" answer.
            // Leaving the screen therefore never confirms a cancel.
            _dialog?.Cancel();
        }

        void IDialogInterfaceOnCancelListener.OnCancel(IDialogInterface dialog)
        {
            DoCancelBackupRestore(false);
        }

        private void DoCancelBackupRestore(bool cancel)
        {
            if (cancel)
            {
                // The marker string compared here is the one the setup operations place in
                // userInfo for in-app backups.
                var isInAppBackup = Intent?.GetStringExtra("InAppBackup");
                if (isInAppBackup == "BackupTypeInAppBackup")
                {
                    var manager = DependencyManager.Instance.Container.Resolve<IInAppBackupRestoreStateManager>();
                    manager.Cancel();
                    FinishAffinity();
                    return;
                }
                var type = Intent.GetStringExtra(EXTRA_KEY_TYPE);
                Intent intent = new Intent();
                // The broadcast is explicit, addressed by package and class name, and names this
                // package as the caller.
                intent.SetClassName("com.drarinix.android.auemail", "com.drarinix.android.auemail.Backup");
                intent.PutExtra("calling_package", "com.drarinix.android.auemail");
                // A type other than export or import leaves the action unset, but the broadcast
                // below is still sent.
                if (type == EXTRA_VALUE_EXPORT)
                {
                    intent.SetAction("com.drarinix.android.auemail.export_cancel");
                }
                else if (type == EXTRA_VALUE_IMPORT)
                {
                    intent.SetAction("com.drarinix.android.auemail.import_cancel");
                }

                SendBroadcast(intent);
            }

            FinishAffinity();
        }
    }
}
