using System.Reactive.Subjects;
using DRARINIX.InAppBackup;

namespace DRARINIX.Common.Droid.InAppBackup
{
	/// <summary>
	/// A plain Subject does not replay, so a result that arrives before anyone subscribes is lost.
	/// </summary>
	public class BackupRestoreResultSubject_Android : IBackupRestoreResultSubject
	{
		public Subject<BackupRestoreArg> Subject { get; } = new Subject<BackupRestoreArg>();
	}
}
