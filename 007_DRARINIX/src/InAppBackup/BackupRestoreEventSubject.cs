using System.Reactive.Subjects;

namespace DRARINIX.InAppBackup
{
    public class BackupRestoreEventSubject : IBackupRestoreEventSubject
    {
        public Subject<BackupRestoreEvent> Subject { get; } = new Subject<BackupRestoreEvent>();

        public Subject<BackupRestoreProgressEvent> ProgressSubject { get; } = new Subject<BackupRestoreProgressEvent>();
    }
}
