using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using DRARINIX.Backup;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Asks the backup component to export the mail into the working directory and waits for its
    /// answer; a finished export is handed to the backup service, which encrypts and moves it.
    /// </summary>
    public class InAppBackupStateStartExport : IInAppBackupRestoreState
    {
        internal BackupRestoreStorageType Type { get; }

        private IInAppBackupAction Action => DependencyManager.Instance.Container.Resolve<IInAppBackupAction>();

        public InAppBackupStateStartExport(BackupRestoreStorageType type)
        {
            Type = type;
        }

        private bool _canceled;

        public async Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            if (canceled)
            {
                // The chain ends here, before any work was handed on, and the page hears of the cancel.
                DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;
                subject.Subject.OnNext(new BackupRestoreEvent
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DRARINIX.Resources.DrarinixResources.BackupFailCancelled,
                });
                return null;
            }

            var results = DependencyManager.Instance.Container.Resolve<IBackupRestoreResultSubject>().Subject;
            // Subscribed before the request goes out, so that an early answer is not missed.
            var answer = results.FirstAsync().ToTask();
            Action.StartBackup();
            var arg = await answer;

            // A cancel that came while the export ran, and that the export did not take, ends the chain here too.
            if (arg.Result == (int)ExportResultValue.Success && !_canceled)
            {
                Action.StartService(Type, arg.FileName, arg.ElapsedTime);
            }
            else
            {
                // The chain ends with the failed export.
                DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;
                subject.Subject.OnNext(new BackupRestoreEvent
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = _canceled ? DRARINIX.Resources.DrarinixResources.BackupFailCancelled : arg.Wording,
                });
            }
            return null;
        }

        public void Cancel()
        {
            _canceled = true;
            Action.Cancel();
        }
    }
}
