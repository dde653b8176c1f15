/*
 * Links the backup/restore service to its worker with two channels: events coming from the worker,
 * and a BehaviorSubject going to it that starts with Init. ClearCancelState sends Init again, so
 * new subscribers see it as the latest value.
 */
using System;
using System.Reactive.Subjects;

namespace DRARINIX.InAppBackup
{
    public class BackupRestoreServiceSubject : IBackupRestoreServiceSubject
    {
        public void ClearCancelState()
        {
            SubjectToWorker.OnNext(new InAppBackupRestoreEvent { Type = InAppBackupRestoreServiceEventType.Init});
        }

        public IBackupRestoreEventSubject SubjectFromWorker { get; } = new BackupRestoreEventSubject();

        public BehaviorSubject<InAppBackupRestoreEvent> SubjectToWorker { get; } = new BehaviorSubject<InAppBackupRestoreEvent>(new InAppBackupRestoreEvent { Type = InAppBackupRestoreServiceEventType.Init });
    }
}
