using Android.App;
using Android.Content;
using Unity;
using DRARINIX.InAppBackup;
using BelriVo.Core.Dependency;

namespace DRARINIX.Common.Droid.InAppBackup
{
	/// <summary>
	/// Exported is false, so only broadcasts from inside this app reach the receiver; the backup
	/// component replies to it through the calling_class extra.
	/// </summary>
	[BroadcastReceiver(
		Name = InAppBackupReceiver.CLASS_NAME,
		Enabled = true,
		Exported = false
	)]
	public class InAppBackupReceiver : BroadcastReceiver
	{
		public const string CLASS_NAME = "com.drarinix.android.auemail.backup.InAppBackupReceiver";

		public override void OnReceive(Context context, Intent intent)
		{
			// Missing extras fall back to defaults, so result 0, dialog type 1 and elapsed time 0
			// are used when the sender leaves them out.
			if (intent == null) return;

			var arg = new BackupRestoreArg
			{
				Result = intent.GetIntExtra("result", 0),
				DialogType = intent.GetIntExtra("dialog_type", 1),
				FileName = intent.GetStringExtra("fileName"),
				Wording = intent.GetStringExtra("wording"),
				ElapsedTime = intent.GetDoubleExtra("elapsed_time", 0)
			};
			// The result is pushed into a shared subject; anything subscribed to it receives the
			// value on the broadcast thread.
			var subject = DependencyManager.Instance.Container.Resolve<IBackupRestoreResultSubject>();
			subject.Subject.OnNext(arg);
		}
	}
}
