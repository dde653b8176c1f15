using Android.Content;
using Java.IO;
using Java.Util;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.InAppBackup;

namespace DRARINIX.GooglePlay.InAppBackup
{
	public class InAppBackupAction : IInAppBackupAction
	{
		Context Context { get; }

		public InAppBackupAction()
		{
			Context = Android.App.Application.Context;
		}

		public void StartBackup()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.aumail.export_request");
			intent.SetComponent(
				new ComponentName(
					Context.PackageName,
					"com.drarinix.android.elralio.Backup")
			);
			intent.PutExtra(
				"calling_package",
				Context.PackageName
			);
			intent.PutExtra(
				"calling_class",
				InAppBackupReceiver.CLASS_NAME
			);
			var file = new File(Context.FilesDir.CanonicalPath, "backup");
			intent.PutExtra("path", file.AbsolutePath);
			intent.PutExtra(
				"InAppBackup",
				true
			);
			Context.SendBroadcast(intent);
		}

		public void Cancel()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.aumail.export_cancel");
			intent.SetComponent(
				new ComponentName(
					Context.PackageName,
					"com.drarinix.android.elralio.Backup"
				)
			);
			intent.PutExtra(
				"calling_package",
				Context.PackageName
			);
			intent.PutExtra(
				"calling_class",
				InAppBackupReceiver.CLASS_NAME
			);
			Context.SendBroadcast(intent);
		}

		public void StartService(BackupRestoreStorageType type, string filename, double elapsedTime)
		{
			InAppBackupRequestWorker.StartBackup(Context, type, filename, elapsedTime);
		}
	}
}
