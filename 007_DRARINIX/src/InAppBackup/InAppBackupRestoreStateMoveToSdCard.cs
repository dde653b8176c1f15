using System;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using DRARINIX.Resources;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// SDカードへの移動を行う状態: writes the encrypted backup to the folder the user granted.
    /// </summary>
    public class InAppBackupRestoreStateMoveToSdCard : IInAppBackupRestoreState
    {
        private const string LogTag = nameof(InAppBackupRestoreStateMoveToSdCard);

        internal string Filename;

        public InAppBackupRestoreStateMoveToSdCard(string filename)
        {
            Filename = filename;
        }

        public async Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            subject.ProgressSubject.OnNext(new BackupRestoreProgressEvent()
            {
                Wording = DrarinixResources.BackupExecutingTitle,
                Progress = 75,
            });

            var backupEvent = new BackupRestoreEvent()
            {
                Type = BackupRestoreEventType.Success,
                DialogType = BackupRestoreEventDialogType.Ok,
                Wording = DrarinixResources.BackupSuccess,
            };
            try
            {
                using (Stream stream = (await LocalStorage.GetFileAsync($"{InAppBackupConstants.WorkingDirectory}/{Filename}")).Open(FileAccess.Read))
                {
                    await DependencyManager.Instance.Container.Resolve<IExternalStorageManager>().CreateFileAsync(stream);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(LogTag, ex.ToString());
                backupEvent.Type = BackupRestoreEventType.Fail;
                backupEvent.Wording = DrarinixResources.BackupFailInvalidPath;
            }

            subject.Subject.OnNext(backupEvent);
            //状態遷移はしない
            return null;
        }

        public void Cancel()
        {
        }
    }
}
