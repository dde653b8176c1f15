using Android.App;
using Android.Content;
using Java.IO;
using Java.Util;
using DRARINIX.InAppBackup;

namespace DRARINIX.Common.Droid.InAppBackup
{
	public class InAppRestoreAction : IInAppRestoreAction
	{
		private const string LogTag = nameof(InAppRestoreAction);

		private Context Context { get; }

		public InAppRestoreAction()
		{
			Context = Application.Context;
		}

		public void StartRestore(string path, double elapsedTime)
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.import_request");
			intent.SetComponent(new ComponentName("com.drarinix.android.auemail", "com.drarinix.android.auemail.Backup"));
			intent.PutExtra("calling_package", "com.drarinix.android.auemail");
			intent.PutExtra("calling_class", "com.drarinix.android.auemail.backup.InAppBackupReceiver");
			// The path is taken relative to the "backup" folder, so "a.zip" becomes
			// <filesDir>/backup/a.zip. The receiving side expects a list of paths, even when there
			// is only one.
			File backupDataDir = new File(Context.FilesDir.CanonicalPath, "backup/" + path);
			ArrayList list = new ArrayList();
			list.Add(backupDataDir.AbsolutePath);
			intent.PutExtra("format", "zip");
			intent.PutExtra("path", list);
			intent.PutExtra("elapsed_time", elapsedTime);
			intent.PutExtra("InAppBackup", true);
			Context.SendBroadcast(intent);
		}

		public void Cancel()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.import_cancel");
			intent.SetComponent(new ComponentName("com.drarinix.android.auemail", "com.drarinix.android.auemail.Backup"));
			intent.PutExtra("calling_package", "com.drarinix.android.auemail");
			intent.PutExtra("calling_class", "com.drarinix.android.auemail.backup.InAppBackupReceiver");
			Context.SendBroadcast(intent);
		}

		public void StartService(BackupRestoreStorageType type)
		{
			// Only the restore worker is started here; the import broadcast itself is sent by
			// StartRestore.
			InAppBackupRequestWorker.StartRestore(Context, type);
		}
	}
}
