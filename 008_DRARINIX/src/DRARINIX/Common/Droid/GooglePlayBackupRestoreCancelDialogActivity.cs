/*
 * Shows a yes/no dialog asking whether to cancel a running backup or restore. On yes, it either
 * cancels the in-app backup through the state manager or broadcasts an export or import cancel
 * request to the backup component. Each start builds a new dialog unless the application reports
 * paused activities, in which case the activity just finishes. Stopping cancels the dialog, which
 * reaches OnCancel and is handled as a no. Every answer ends by finishing the whole task affinity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid;
using BelriVo.Core.UI.Resources;
using DRARINIX.InAppBackup;
using System;
using System.Linq;
using Unity;
using IDialogInterfaceOnCancelListener = Android.Content.IDialogInterfaceOnCancelListener;
using DialogClickEventArgs = Android.Content.DialogClickEventArgs;

namespace DRARINIX.Common.Droid
{
	[Activity(Name = "com.drarinix.android.aumail.GooglePlayBackupRestoreCancelDialogActivity",
		LaunchMode = LaunchMode.SingleTask,
		Exported = false,
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.SmallestScreenSize)]
	public class GooglePlayBackupRestoreCancelDialogActivity : Activity, IDialogInterfaceOnCancelListener
	{
		public const string ACTIVITY_CLASS_NAME = "com.drarinix.android.aumail.GooglePlayBackupRestoreCancelDialogActivity";

		public const string EXTRA_KEY_TYPE = "type";

		public const string EXTRA_VALUE_EXPORT = "export";

		public const string EXTRA_VALUE_IMPORT = "import";

		/// <summary>
		/// Recreated on every OnStart and cancelled on every OnStop.
		/// </summary>
		private AlertDialog _dialog;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			this.RequestWindowFeature(WindowFeatures.NoTitle);
		}

		protected override void OnStart()
		{
			base.OnStart();
			// When the application reports any paused activities, no dialog is shown and this
			// activity closes at once.
			if (BelriVoCoreApplication.Instance.GetPausedActivities().Any())
			{
				Finish();
				return;
			}

			_dialog = new AlertDialog.Builder(this)
				.SetMessage(Resources.GetString(Resource.String.data_migration_confirm_cancel))
				.SetPositiveButton(AppResources.Yes, (sender, e) => { DoCancelBackupRestore(true); })
				.SetNegativeButton(AppResources.No, (sender, e) => { DoCancelBackupRestore(false); })
				.SetOnCancelListener(this)
				.Create();
			_dialog.Show();
		}

		protected override void OnStop()
		{
			base.OnStop();
			// Cancelling fires OnCancel, so leaving the screen counts as answering no and closes
			// the task.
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
				// The "InAppBackup" extra selects the in-app route; any other value, or none,
				// sends the cancel broadcast instead.
				if (Intent?.GetStringExtra("InAppBackup") == "BackupTypeInAppBackup")
				{
					IInAppBackupRestoreStateManager inAppBackupRestoreStateManager = DependencyManager.Instance.Container.Resolve<IInAppBackupRestoreStateManager>();
					inAppBackupRestoreStateManager.Cancel();
				}
				else
				{
					var type = Intent.GetStringExtra(EXTRA_KEY_TYPE);
					Intent intent = new Intent();
					intent.SetClassName("com.drarinix.android.aumail", DRARINIX.GooglePlay.Backup.GooglePlayBackupConstants.BACKUP_CLASS_NAME);
					intent.PutExtra("calling_package", "com.drarinix.android.aumail");
					// "export" maps to the export-cancel action and "import" to the import-cancel
					// action; any other type sends the broadcast with no action set.
					if (type == EXTRA_VALUE_EXPORT)
					{
						intent.SetAction("com.drarinix.android.aumail.export_cancel");
					}
					else if (type == EXTRA_VALUE_IMPORT)
					{
						intent.SetAction("com.drarinix.android.aumail.import_cancel");
					}
					SendBroadcast(intent);
				}
			}

			// Runs for both answers, closing this activity together with the activities below it
			// that share its affinity.
			FinishAffinity();
		}
	}
}
