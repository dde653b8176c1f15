using Android.App;
using Android.Content;
using Java.IO;
using DRARINIX.InAppBackup;

namespace DRARINIX.Common.Droid.InAppBackup
{
	/// <summary>
	/// Sends explicit broadcasts that ask the backup component to export or cancel; results come
	/// back to InAppBackupReceiver, which these intents name as the caller.
	/// </summary>
	public class InAppBackupAction : IInAppBackupAction
	{
		private Context Context { get; }

		public InAppBackupAction()
		{
			Context = Application.Context;
		}

		public void StartBackup()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.export_request");
			intent.SetComponent(new ComponentName("com.drarinix.android.auemail", "com.drarinix.android.auemail.Backup"));
			intent.PutExtra("calling_package", "com.drarinix.android.auemail");
			intent.PutExtra("calling_class", "com.drarinix.android.auemail.backup.InAppBackupReceiver");
			// The export target is the "backup" folder under the app's private files directory,
			// resolved to a canonical path before it is sent.
			File backupDataDir = new File(Context.FilesDir.CanonicalPath, "backup");
			intent.PutExtra("path", backupDataDir.AbsolutePath);
			intent.PutExtra("InAppBackup", true);
			Context.SendBroadcast(intent);
		}

		public void Cancel()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.export_cancel");
			intent.SetComponent(new ComponentName("com.drarinix.android.auemail", "com.drarinix.android.auemail.Backup"));
			intent.PutExtra("calling_package", "com.drarinix.android.auemail");
			intent.PutExtra("calling_class", "com.drarinix.android.auemail.backup.InAppBackupReceiver");
			Context.SendBroadcast(intent);
		}

		public void StartService(BackupRestoreStorageType type, string filename, double elapsedTime)
		{
			// Hands off to WorkManager so that progress and result notifications outlive the
			// calling screen.
			InAppBackupRequestWorker.StartBackup(Context, type, filename, elapsedTime);
		}
	}
}
