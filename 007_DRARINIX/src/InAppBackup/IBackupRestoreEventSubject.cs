/*
 * Exposes two Rx subjects, one for backup or restore events and one for progress events, that
 * producers and observers share.
 */
using System.Reactive.Subjects;

namespace DRARINIX.InAppBackup
{
    public interface IBackupRestoreEventSubject
    {
        Subject<BackupRestoreEvent> Subject { get; }
        Subject<BackupRestoreProgressEvent> ProgressSubject { get; }
    }
}
