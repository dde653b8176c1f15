using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Hands the restore to the backup service, which fetches, decrypts and imports the backup.
    /// </summary>
    public class InAppBackupStateStartRestoreService : IInAppBackupRestoreState
    {
        internal BackupRestoreStorageType Type { get; }

        public InAppBackupStateStartRestoreService(BackupRestoreStorageType type)
        {
            Type = type;
        }

        public Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            if (!canceled)
            {
                DependencyManager.Instance.Container.Resolve<IInAppRestoreAction>().StartService(Type);
            }
            else
            {
                // The chain ends here, before any work was handed on, and the page hears of the cancel.
                DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;
                subject.Subject.OnNext(new BackupRestoreEvent
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DRARINIX.Resources.DrarinixResources.RestoreCancel,
                });
            }
            return Task.FromResult<IInAppBackupRestoreState>(null);
        }

        public void Cancel()
        {
            DependencyManager.Instance.Container.Resolve<IInAppRestoreAction>().Cancel();
        }
    }
}
