/*
 * Pairs an event subject for messages coming from a worker with a BehaviorSubject for messages
 * sent to it. The BehaviorSubject replays its latest value to each new subscriber.
 */
using System.Reactive.Subjects;

namespace DRARINIX.InAppBackup
{
    public interface IBackupRestoreServiceSubject
    {
        IBackupRestoreEventSubject SubjectFromWorker { get; }
        BehaviorSubject<InAppBackupRestoreEvent> SubjectToWorker { get; }
        void ClearCancelState();
    }
}
