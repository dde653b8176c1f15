/*
 * Uploads an encrypted backup file from local storage to a Drive folder and reports the outcome as
 * events. Every path ends the state chain by returning null. ExecuteAsync first publishes a 75%
 * progress event. It then runs ExecuteInternalAsync, which gets a service manager and makes sure
 * an "aumail" folder exists under root with a "Backup" folder inside it. Next it lists the files
 * already in Backup, uploads the new file, and deletes the listed files only if the upload
 * completes. Each failure is turned into a Fail event with a wording for its cause, and the
 * virtual service and stream getters let subclasses replace the Drive access and the source data.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Upload;
using DRARINIX.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// GoogleDriveへの移動を行う状態
    /// </summary>
    public class InAppBackupRestoreStateMoveToGoogleDrive : IInAppBackupRestoreState
    {
        private const string LogTag = nameof(InAppBackupRestoreStateMoveToGoogleDrive);

        /// <summary>
        /// Name of the file under the local backup folder; it is also the name the uploaded Drive
        /// file gets.
        /// </summary>
        internal string Filename;

        public InAppBackupRestoreStateMoveToGoogleDrive(string filename)
        {
            Filename = filename;
        }

        /// <summary>
        /// サービスマネージャーを取得する
        /// </summary>
        /// <returns></returns>
        protected virtual Task<IGoogleDriveServiceManager> GetServiceManagerAsync()
        {
            return GoogleDriveUtility.GetServiceManagerAsync();

        }

        /// <summary>
        /// ストリームを取得する
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<Stream> GetStreamAsync()
        {
            // Opens backup/{Filename} read-only; the caller's using block disposes this stream
            // once the upload call returns.
            return (await LocalStorage.GetFileAsync($"backup/{Filename}")).Open(FileAccess.Read);
        }

        /// <summary>
        /// 状態を実行する
        /// </summary>
        /// <param name="subject">イベント</param>
        /// <param name="canceled">キャンセル中かどうか</param>
        /// <returns></returns>
        private async Task<IInAppBackupRestoreState> ExecuteInternalAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            var serviceManager = await GetServiceManagerAsync();

            // A null manager is reported here without throwing, so ExecuteAsync's catch blocks do
            // not run and the user gets exactly one failure notice.
            if (serviceManager == null)
            {
                //失敗時は失敗通知を流す
                BackupRestoreEvent backupfail = new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DrarinixResources.FailedToSaveGoogleDrive,
                };

                subject.Subject.OnNext(backupfail);

                //状態遷移はしない
                return null;
            }

            // The folder lookup runs in two levels, first the top folder under root and then
            // Backup inside it. Each level is created when it is not found, so a first backup
            // builds both.
            Google.Apis.Drive.v3.Data.File mail_folder = serviceManager.GetFolder("aumail", "root");

            if (mail_folder == null)
            {
                //作成してIDを取得する
                mail_folder = await serviceManager.CreateFolderAsync("aumail", "root");

                // A failed creation becomes a FileNotFoundException, which ExecuteAsync catches,
                // logs and reports with the save-failure wording.
                if (mail_folder == null)
                {
                    //作成に失敗した時は例外を投げる
                    throw new FileNotFoundException();
                }
            }

            Google.Apis.Drive.v3.Data.File backup_folder = serviceManager.GetFolder("Backup", mail_folder.Id);

            if (backup_folder == null)
            {
                //作成してIDを取得する
                backup_folder = await serviceManager.CreateFolderAsync("Backup", mail_folder.Id);

                if (backup_folder == null)
                {
                    //作成に失敗した時は例外を投げる
                    throw new FileNotFoundException();
                }
            }

            //google driveのファイルリストを取得する
            List<Google.Apis.Drive.v3.Data.File> files = serviceManager.FindFiles(backup_folder);

            // The file list above is taken before the upload, so it never contains the new file.
            // Deleting every listed file after success leaves only the new backup. For example, if
            // Backup held backup_A.dat and backup_B.dat, a completed upload of backup_C.dat
            // removes both older files.
            Google.Apis.Drive.v3.Data.File target = new Google.Apis.Drive.v3.Data.File()
            {
                Parents = new List<string>() { backup_folder.Id },
                MimeType = "application/octet-stream",
                Name = Filename,
            };

            //ファイルオープン
            using (Stream stream = await GetStreamAsync())
            {
                // Only UploadStatus.Completed counts as success; any other status sends the
                // failure event and leaves the older backups in place.
                if ((await serviceManager.CreateFileAsync(target, stream, target.MimeType)).Status == UploadStatus.Completed)
                {
                    // Deletion happens only after the upload has completed, so a failed upload
                    // never removes the previous backup.
                    foreach (Google.Apis.Drive.v3.Data.File file in files)
                    {
                        //古いファイルを削除する
                        serviceManager.DeleteFile(file);
                    }

                    //成功時は成功通知を流す
                    BackupRestoreEvent backupsucceeded = new BackupRestoreEvent()
                    {
                        Type = BackupRestoreEventType.Success,
                        DialogType = BackupRestoreEventDialogType.Ok,
                        Wording = DrarinixResources.BackupCompleteToGoogleDrive,
                    };

                    subject.Subject.OnNext(backupsucceeded);
                }
                else
                {
                    //失敗時は失敗通知を流す
                    BackupRestoreEvent backupfail = new BackupRestoreEvent()
                    {
                        Type = BackupRestoreEventType.Fail,
                        DialogType = BackupRestoreEventDialogType.Ok,
                        Wording = DrarinixResources.FailedToSaveGoogleDrive,
                    };

                    subject.Subject.OnNext(backupfail);
                }
            }

            //状態遷移はしない
            return null;
        }

        /// <summary>
        /// 状態を実行する
        /// </summary>
        /// <param name="subject">イベント</param>
        /// <param name="canceled">キャンセル中かどうか</param>
        /// <returns></returns>
        public async Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled)
        {
            // The 75 marks this step's place in the progress bar; the encrypting state that runs
            // before it reports 50.
            subject.ProgressSubject.OnNext(new BackupRestoreProgressEvent()
            {
                Wording = DrarinixResources.UploadingBackupDataToGoogleDrive,
                Progress = 75,
            });

            // HttpRequestException is caught before the general Exception handler so that
            // connection failures get the offline wording instead of the generic save failure.
            try
            {
                return await ExecuteInternalAsync(subject, canceled);
            }
            catch (HttpRequestException)
            {
                //オフラインエラー時
                BackupRestoreEvent backupfail = new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DrarinixResources.BackupRestoreErrorOffline,
                };

                subject.Subject.OnNext(backupfail);
            }
            catch (Exception ex)
            {
                // Both the full exception text and the stack trace are logged before the user is
                // notified.
                Logging.Error(LogTag, ex.ToString());
                Logging.Error(LogTag, ex.StackTrace);

                //失敗時は失敗通知を流す
                BackupRestoreEvent backupfail = new BackupRestoreEvent()
                {
                    Type = BackupRestoreEventType.Fail,
                    DialogType = BackupRestoreEventDialogType.Ok,
                    Wording = DrarinixResources.FailedToSaveGoogleDrive,
                };

                subject.Subject.OnNext(backupfail);
            }

            //状態遷移はしない
            return null;
        }

        /// <summary>
        /// 状態をキャンセルする
        /// </summary>
        public void Cancel()
        {
        }
    }
}
