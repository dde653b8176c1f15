/*
 * Encrypts the local backup file with AES-128 in CBC mode and PKCS7 padding, and writes the result
 * to a new timestamped .dat file in the same backup folder. It then hands control to the next
 * state, which depends on the storage type: the SD-card move for Android, the Drive upload
 * otherwise. ExecuteAsync publishes 50% progress and copies the source into a CryptoStream in
 * 128-byte chunks. Between chunks it checks a cancellation token, which Cancel sets and which a
 * true canceled argument triggers at the start. A cancellation or an error sends a Fail event and
 * returns null, so no next state runs.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// バックアップデータを暗号化を行う状態
    /// </summary>
    public class InAppBackupStateEncrypting : IInAppBackupRestoreState
    {
        private const string LogTag = nameof(InAppBackupStateEncrypting);

        /// <summary>
        /// The string is turned into bytes with UTF-8; a 128-bit AES key and IV each need exactly
        /// 16 bytes.
        /// </summary>
        internal const string IV = "PLACEHOLDER_IV16";

        internal const string KEY = "PLACEHOLDER_KEY_";

        /// <summary>
        /// Decides which state receives the encrypted file after encryption succeeds.
        /// </summary>
        internal BackupRestoreStorageType Type { get; }

        internal string FileName { get; }
        /// <summary>
        /// Shared by Cancel and the read loop and created once per instance, so once cancelled it
        /// stays cancelled for this object's lifetime.
        /// </summary>
        private CancellationTokenSource _tokenSource { get; } = new CancellationTokenSource();

        public InAppBackupStateEncrypting(BackupRestoreStorageType type, string filename)
        {
            Type = type;
            FileName = filename;
        }

        /// <summary>
        /// 暗号化元ファイルを取得する
        /// </summary>
        /// <returns>暗号化元ファイルのStream</returns>
        protected virtual Stream GetFromFile()
        {
            async Task<string> GetFilePathAsync()
            {
                return await LocalStorage.GetFilePathAsync($"backup/{FileName}");
            }

            // The path is resolved first, then the file at that path is opened read-only; both
            // async storage calls are waited on so the method can return a plain Stream.
            string from = BelriVo.Core.Common.Utility.TaskUtil.GetResult(GetFilePathAsync);

            async Task<IFile> GetFromFileAsync()
            {
                return await LocalStorage.GetFileFromPathAsync(from);
            }

            return BelriVo.Core.Common.Utility.TaskUtil.GetResult(GetFromFileAsync).Open(FileAccess.Read);
        }

        /// <summary>
        /// 暗号化先ファイルを取得する
        /// </summary>
        /// <param name="to">暗号化先ファイル名</param>
        /// <returns>暗号化先ファイルのStream</returns>
        protected virtual Stream GetToFile(string to)
        {
            async Task<IFile> GetFileAsync()
            {
                return await LocalStorage.CreateFileAsync($"backup/{to}");
            }

            // Opened with write access because the CryptoStream writes the ciphertext into it.
            return BelriVo.Core.Common.Utility.TaskUtil.GetResult(GetFileAsync).Open(FileAccess.ReadWrite);
        }

        /// <summary>
        /// バックアップデータの暗号化を行う
        /// </summary>
        /// <param name="subject">イベント</param>
        /// <param name="canceled">キャンセル中かどうか</param>
        /// <returns>状態</returns>
        public Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            //キャンセル中の場合はキャンセルする
            if (canceled && !_tokenSource.IsCancellationRequested)
            {
                // The IsCancellationRequested guard keeps a repeated canceled flag from cancelling
                // the token again.
                Cancel();
            }

            subject.ProgressSubject.OnNext(new BackupRestoreProgressEvent()
            {
                Wording = DRARINIX.Resources.DrarinixResources.EncryptingBackupData,
                Progress = 50,
            });

            //AES暗号化プロバイダ
            AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider()
            {
                BlockSize = 128,
                KeySize = 128,
                IV = Encoding.UTF8.GetBytes(IV),
                Key = Encoding.UTF8.GetBytes(KEY),
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
            };

            //バッファを128で確保
            byte[] buffer = new byte[128];

            //暗号化用ファイル名を生成
            string filename = InAppBackupStateEncrypting.GenerateFileName(DateTime.Now);

            try
            {
                // The using blocks dispose in reverse order, so the CryptoStream is closed before
                // the output file stream it writes into.
                using (ICryptoTransform encryptor = aesProvider.CreateEncryptor())
                using (Stream inputStream = GetFromFile())
                using (Stream outputStream = GetToFile(filename))
                using (CryptoStream cryptoStream = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
                {
                    int readSize = 0;

                    //バッファサイズ内で読み込みを行う
                    while ((readSize = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        //キャンセル中か確認する
                        if (_tokenSource.IsCancellationRequested)
                        {
                            // The token is checked once per 128-byte chunk, so a cancel stops the
                            // copy within one chunk. An empty source never enters the loop and so
                            // never reaches this check.
                            throw new TaskCanceledException();
                        }

                        //CryptoStreamへ書き込み
                        cryptoStream.Write(buffer, 0, readSize);
                    }

                    // Writes the final padded block. With PKCS7 the output is the input length
                    // rounded up to the next multiple of 16, plus a full block when it is already
                    // aligned: 100 bytes give 112, and 128 give 144.
                    cryptoStream.FlushFinalBlock();
                }

                //バックアップ先がandroidの場合はSDカードへの保存を行う
                if (Type == BackupRestoreStorageType.Android)
                {
                    // The next state receives the newly generated encrypted file name, not the
                    // original FileName.
                    return Task.FromResult<IInAppBackupRestoreState>(new InAppBackupRestoreStateMoveToSdCard(filename));
                }

                //バックアップ先がandroid以外はGoogleDriveへの保存を行う
                return Task.FromResult<IInAppBackupRestoreState>(new InAppBackupRestoreStateMoveToGoogleDrive(filename));
            }
            catch (TaskCanceledException)
            {
                //キャンセルされた時
                BackupRestoreEvent backupfail = new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DRARINIX.Resources.DrarinixResources.BackupFailCancelled,
                };

                // Cancellation gets its own wording, separate from the encryption-failure message
                // below.
                subject.Subject.OnNext(backupfail);

                //状態遷移はしない
                return Task.FromResult<IInAppBackupRestoreState>(null);
            }
            catch (Exception ex)
            {
                //失敗時は失敗通知を流す
                Logging.Error(LogTag, ex.ToString());
                // Logged before notifying, so the error details are recorded even though the user
                // only sees a generic encryption failure.
                Logging.Error(LogTag, ex.StackTrace);

                BackupRestoreEvent backupfail = new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DRARINIX.Resources.DrarinixResources.BackupFailEncrypt,
                };

                subject.Subject.OnNext(backupfail);

                //状態遷移はしない
                return Task.FromResult<IInAppBackupRestoreState>(null);
            }
        }

        /// <summary>
        /// バックアップデータの暗号化をキャンセルする
        /// </summary>
        public void Cancel()
        {
            _tokenSource.Cancel();
        }
        
        /// <summary>
        /// バックアップ用暗号化ファイル名を生成する
        /// </summary>
        /// <returns>バックアップ用暗号化ファイル名</returns>
        public static string GenerateFileName(DateTime time)
        {
            // Fourteen digits, from the year down to the second, in 24-hour time; a clock reading
            // of 09:05:07 ends the number with 090507. Two backups started within the same second
            // therefore produce the same name.
            string realtime = time.ToString("yyyyMMddHHmmss");
            return $"backup_{realtime}.dat";
        }
    }
}
