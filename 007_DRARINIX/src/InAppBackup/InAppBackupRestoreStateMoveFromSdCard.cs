using System;
using System.Diagnostics;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using DRARINIX.Backup;
using DRARINIX.Resources;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// SDカードからの移動を行う状態: copies the encrypted backup into the working directory,
    /// decrypts it to the zip the import reads, asks the backup component to import it and
    /// reports its answer.
    /// </summary>
    public class InAppBackupRestoreStateMoveFromSdCard : IInAppBackupRestoreState
    {
        private const string LogTag = nameof(InAppBackupRestoreStateMoveFromSdCard);

        internal const string EncryptedFileName = "restore.dat";
        internal const string ZipFileName = "restore.zip";

        private IInAppRestoreAction Action => DependencyManager.Instance.Container.Resolve<IInAppRestoreAction>();

        /// <summary>
        /// Copies the backup into to; false when there is none.
        /// </summary>
        protected virtual async Task<bool> CopyBackupAsync(Stream to)
        {
            await DependencyManager.Instance.Container.Resolve<IExternalStorageManager>().RestoreFileAsync(to);
            return to.Length > 0;
        }

        public async Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            if (canceled)
            {
                subject.Subject.OnNext(new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DrarinixResources.RestoreCancel,
                });
                return null;
            }

            subject.ProgressSubject.OnNext(new BackupRestoreProgressEvent()
            {
                Wording = DrarinixResources.RestoreExecutingTitle,
                Progress = 25,
            });

            var watch = Stopwatch.StartNew();
            var restoreEvent = new BackupRestoreEvent()
            {
                Type = BackupRestoreEventType.Fail,
                DialogType = BackupRestoreEventDialogType.Ok,
                Wording = DrarinixResources.RestoreFileNotFound,
            };
            try
            {
                if (await CopyAndDecryptAsync())
                {
                    // Subscribed before the request goes out, so that an early answer is not missed.
                    var answer = DependencyManager.Instance.Container.Resolve<IBackupRestoreResultSubject>().Subject.FirstAsync().ToTask();
                    Action.StartRestore(ZipFileName, watch.Elapsed.TotalMilliseconds);
                    var arg = await answer;
                    if (arg.Result == (int)ImportResultValue.Success)
                    {
                        restoreEvent.Type = BackupRestoreEventType.Success;
                        restoreEvent.Wording = DrarinixResources.RestoreSuccess;
                    }
                    else
                    {
                        restoreEvent.Wording = arg.Wording;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(LogTag, ex.ToString());
            }

            subject.Subject.OnNext(restoreEvent);
            //状態遷移はしない
            return null;
        }

        private async Task<bool> CopyAndDecryptAsync()
        {
            var directory = InAppBackupConstants.WorkingDirectory;
            using (Stream encrypted = (await LocalStorage.CreateFileAsync($"{directory}/{EncryptedFileName}")).Open(FileAccess.ReadWrite))
            {
                if (!await CopyBackupAsync(encrypted))
                {
                    return false;
                }
                encrypted.Position = 0;

                var aes = Aes.Create();
                aes.Key = Encoding.UTF8.GetBytes(InAppBackupStateEncrypting.KEY);
                aes.IV = Encoding.UTF8.GetBytes(InAppBackupStateEncrypting.IV);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                using (Stream zip = (await LocalStorage.CreateFileAsync($"{directory}/{ZipFileName}")).Open(FileAccess.ReadWrite))
                using (CryptoStream cryptoStream = new CryptoStream(encrypted, decryptor, CryptoStreamMode.Read))
                {
                    await cryptoStream.CopyToAsync(zip);
                }
            }
            return true;
        }

        public void Cancel()
        {
            Action.Cancel();
        }
    }
}
