/*
 * Holds a BehaviorSubject of backup request events that starts at Init; ClearCancelState pushes
 * Init again, so later subscribers see the reset state.
 */
using BelriVo.Core.Dependency;
using System.Reactive.Subjects;

namespace DRARINIX.Backup
{
    public class BackupRequestSubject : IBackupRequestSubject
    {
        public BehaviorSubject<BackupRequestEventType> Subject { get; } = new BehaviorSubject<BackupRequestEventType>(BackupRequestEventType.Init);

        public void ClearCancelState()
        {
            Subject.OnNext(BackupRequestEventType.Init);
        }
    }
}
