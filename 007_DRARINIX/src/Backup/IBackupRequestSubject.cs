/*
 * Exposes a BehaviorSubject of backup request events, which replays the latest event to each new
 * subscriber.
 */
using System.Reactive.Subjects;

namespace DRARINIX.Backup
{
    public interface IBackupRequestSubject
    {
        BehaviorSubject<BackupRequestEventType> Subject { get; }
        void ClearCancelState();
    }
}
