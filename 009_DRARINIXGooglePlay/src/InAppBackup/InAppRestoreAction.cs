using Android.Content;
using Java.IO;
using Java.Util;
using DRARINIX.Common.Droid.InAppBackup;
using DRARINIX.InAppBackup;

namespace DRARINIX.GooglePlay.InAppBackup
{
	public class InAppRestoreAction : IInAppRestoreAction
	{
		Context Context { get; }

		public InAppRestoreAction()
		{
			Context = Android.App.Application.Context;
		}


		public void StartRestore(string path, double elapsedTime)
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.aumail.import_request");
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

			var file = new File(
				Context.FilesDir.CanonicalPath,
				"backup/" + path
			);
			var files = new ArrayList();
			files.Add(file.AbsolutePath);
			intent.PutExtra(
				"format",
				"zip"
			);
			intent.PutExtra(
				"path",
				files
			);
			intent.PutExtra(
				"elapsed_time",
				elapsedTime
			);
			intent.PutExtra(
				"InAppBackup",
				true
			);
			Context.SendBroadcast(intent);
		}

		public void Cancel()
		{
			var intent = new Intent();
			intent.SetAction("com.drarinix.android.aumail.import_cancel");
			intent.SetComponent(
				new ComponentName(Context.PackageName,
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
			Context.SendBroadcast(intent);
		}

		public void StartService(BackupRestoreStorageType type)
		{
			InAppBackupRequestWorker.StartRestore(Context, type);
		}
	}
}
