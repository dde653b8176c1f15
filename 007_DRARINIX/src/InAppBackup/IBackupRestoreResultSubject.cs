/*
 * Exposes a single Rx subject on which BackupRestoreArg values are published to subscribers.
 */
using System.Reactive.Subjects;

namespace DRARINIX.InAppBackup
{
    public interface IBackupRestoreResultSubject
    {
        Subject<BackupRestoreArg> Subject { get; }
    }
}
