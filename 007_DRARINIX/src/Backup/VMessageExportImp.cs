/*
 * Runs one message-backup export as a series of steps a caller invokes in turn, each handing the
 * paths held in the shared ExportSource to the file manager, the export operation or the URI
 * writer. CreateZipAsync stores the generated zip name on the source, and MoveFileAsync and the
 * result builder read it back, so zipping must come before moving and before reporting. One
 * CancellationTokenSource is passed to the zip and export steps so that Cancel can stop them. Each
 * Notify method starts from common package and class fields, adds a case-specific code and
 * wording, and passes the built result to the observer.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Notification;
using ICSharpCode.SharpZipLib;
using DRARINIX.Utility;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    public class VMessageExportImp : IVMessageExportTemplate, IDisposable
    {
        #region Constant
        
        private const string LOG_TAG = "VMessageExportImp";

        #endregion

        #region Property

        /// <summary>
        /// Set on the first Dispose so that a repeat call does nothing and Cancel stops using the
        /// disposed token source.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Created once per instance and not replaced in this class, so after Cancel the zip and
        /// export steps of this instance stay cancelled.
        /// </summary>
        private CancellationTokenSource _tokenSource { get; set; } = new CancellationTokenSource();
        /// <summary>
        /// Carries the work folder, target path or URI, SDK flag and zip name, and CreateZipAsync
        /// writes that zip name into it.
        /// </summary>
        private ExportSource _source { get; }
        private INetworkChecker _checker { get; }
        private IVMessageFileManager _fileManager { get; }
        private IVMessageObserver _observer { get; }
        private IVMessageExportOperation _operation { get; }
        private IProgressNotification _notification { get; }
        private CommonDataStore _store { get; }

        /// <summary>
        /// Used only by MoveFileAsync when the target is a URI rather than a file path.
        /// </summary>
        private readonly ContentUriHelper.IWriter _writer;

        #endregion

        #region Constructor

        /// <summary>
        /// Same as the full constructor, with a newly created CommonDataStore as the store.
        /// </summary>
        internal VMessageExportImp(
            ExportSource source,
            IVMessageObserver observer,
            INetworkChecker checker,
            IVMessageFileManager fileManager,
            IVMessageExportOperation operation,
            IProgressNotification notification,
            ContentUriHelper.IWriter writer
        ) : this(
            source,
            observer,
            checker,
            fileManager,
            operation,
            new CommonDataStore(),
            notification,
            writer
        )
        {
        }

        /// <summary>
        /// The notification passed here supplies the elapsed times in results and is closed on
        /// Dispose.
        /// </summary>
        internal VMessageExportImp(
            ExportSource source,
            IVMessageObserver observer,
            INetworkChecker checker,
            IVMessageFileManager fileManager,
            IVMessageExportOperation operation,
            CommonDataStore store,
            IProgressNotification notification,
            ContentUriHelper.IWriter writer
        )
        {
            _source = source;
            _observer = observer;
            _checker = checker;
            _fileManager = fileManager;
            _operation = operation;
            _store = store;

            _notification = notification;
            _writer = writer;
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                // Only the disposing path releases managed members.
                _tokenSource.Dispose();
                // 使用終了時に作業フォルダを削除する。
                _fileManager.CleanUpAsync(_source.WorkPath);
                _notification.Close();
            }
        }

        #endregion

        public void Cancel()
        {
            if (_disposed)
            {
                return;
            }

            // Steps already running see the cancellation through the token they were given.
            _tokenSource.Cancel();
        }

        public async Task CleanUpAsync()
        {
            await _fileManager.CleanUpAsync(_source.WorkPath);
        }

        public async Task<int> CreateZipAsync()
        {
            // The name is built from the local time to the second, so two exports started within
            // the same second get the same timestamp.
            _source.ZipFileName = BackupFileUtility.MakeZipFileName(DateTime.Now.ToString("yyyyMMddHHmmss"));

            return await _fileManager.CreateZipAsync(_source.WorkPath, _source.ZipFileName, _tokenSource.Token);
        }

        public async Task<int> CheckZipSizeAsync()
        {
            // Compares against ZipFileMaxSize, the general limit, and passes no token, so this
            // check can't be cancelled.
            return await _fileManager.CheckZipSizeAsync(_source.WorkPath, BackupConstants.ZipFileMaxSize);
        }

        public async Task<int> ExportMessageAsync()
        {
            // The operation reports progress through the notification and keeps the TotalCount and
            // SuccessCount that NotifyComplete reads later.
            return await _operation.ExportMessage(_fileManager, _source.WorkPath, _tokenSource.Token, _notification);
        }

        public async Task<int> MoveFileAsync()
        {
            // For a file-path target, the zip built in the work folder is moved to TargetPath, and
            // the file manager's status is returned.
            if (!_source.IsTargetSdk29If)
            {
                return await _fileManager.MoveFile(Path.Combine(_source.WorkPath, _source.ZipFileName), _source.TargetPath);
            }

            // For a URI target, the existing zip is opened from the work folder (OpenIfExists
            // keeps its contents) and copied through the writer, and success is always reported as
            // 0.
            var fs = FileSystemUtil.GetFileSystem();
            var folder = fs.GetFolderFromPath(_source.WorkPath);
            var file = folder.CreateFile(_source.ZipFileName, Plugin.NetStandardStorage.Abstractions.Types.CreationCollisionOption.OpenIfExists);

            await _writer.WriteAsync(file, _source.TargetUri);
            return 0;
        }

        public async Task<bool> ValidatePathAsync()
        {
            // A URI target is treated as valid without a check, and only a file-path target is
            // checked.
            var result = _source.IsTargetSdk29If;

            if (!result)
            {
                result = await _fileManager.ValidatePathAsync(_source.TargetPath);
            }

            return result;
        }

        public async Task<CheckVMessageSizeResult> CheckVMessageSizeAsync()
        {
            return await _fileManager.CheckVMessageSizeAsync(_source.WorkPath);
        }

        public async Task CleanUpAllAsync()
        {
            await _fileManager.CleanUpAllAsync(_source.WorkPath);
        }

        /// <summary>
        /// The result comes straight from the network checker.
        /// </summary>
        public bool TryLock(Action action)
        {
            return _checker.TryLock(action);
        }

        /// <summary>
        /// The file name is set only for file-path targets, so results for URI targets leave
        /// FileName unset.
        /// </summary>
        private VMessageExportResultBuilder GetResultBuilder()
        {
            var builder = new VMessageExportResultBuilder();

            builder.PackageName(_source.PackageName);
            builder.ClassName(_source.ClassName);

            if (!_source.IsTargetSdk29If)
            {
                builder.FileName(_source.ZipFileName);
            }
            return builder;
        }

        public void NotifyCancel()
        {
            var builder = GetResultBuilder()
                .ErrorCode(ExportErrorCode.Cancel)
                .Result(ExportResultValue.Fail)
                .Wording(Resources.DrarinixResources.BackupFailCancelled)
                .DialogType(DialogType.OK)
                .ElapsedTime(_notification.ElapsedTime());

            _observer.NotifyExportResult(builder.Build());
        }

        public void NotifyComplete()
        {
            // Reads the stored backup info so that its TargetLastUpdateDate can go into the result
            // without this method being async.
            var info = TaskUtil.GetResult(() =>
            {
                return _store.GetBackupInfoAsync();
            });

            // The counts are read from the operation, so they show the last ExportMessageAsync
            // run.
            var builder = GetResultBuilder()
            .Result(ExportResultValue.Success)
                .Wording(Resources.DrarinixResources.BackupSuccess)
                .TotalCount(_operation.TotalCount)
                .SuccessCount(_operation.SuccessCount)
                .DialogType(DialogType.OK)
                .LastModified(info.TargetLastUpdateDate)
                .ElapsedTime(_notification.ElapsedTime());

            _observer.NotifyExportResult(builder.Build());
        }

        public void NotifyError(Exception e)
        {
            var builder = GetResultBuilder()
                .Result(ExportResultValue.Fail)
                .DialogType(DialogType.OK);

            // Only the exact type of e or of its direct inner exception is compared, so subclasses
            // and deeper wrapping fall through; the first matching branch wins.
            if (e.InnerException?.GetType() == typeof(TaskCanceledException) ||
                e.GetType() == typeof(TaskCanceledException))
            {
                // Only the cancel case records an elapsed time in the result.
                builder
                    .ErrorCode(ExportErrorCode.Cancel)
                    .Wording(Resources.DrarinixResources.BackupFailCancelled)
                    .ElapsedTime(_notification.ElapsedTime());
            }
            else if (e.InnerException?.GetType() == typeof(FileNotFoundException) ||
                     e.GetType() == typeof(FileNotFoundException))
            {
                builder
                    .ErrorCode(ExportErrorCode.CannotWriteToFolder)
                    .Wording(Resources.DrarinixResources.BackupFailInvalidPath);
            }
            else if (e.InnerException?.GetType() == typeof(StorageFullException) ||
                     e.GetType() == typeof(StorageFullException))
            {
                builder
                    .ErrorCode(ExportErrorCode.StorageFull)
                    .Wording(Resources.DrarinixResources.BackupFailStorageFull);
            }
            else if (e.InnerException?.GetType() == typeof(ZipSizeOverException) ||
                     e.GetType() == typeof(ZipSizeOverException))
            {
                builder
                    .ErrorCode(ExportErrorCode.ZipFileTooLarge)
                    .Wording(Resources.DrarinixResources.BackupFailZipFilToolLarge);
            }
            else if (e.InnerException?.GetType() == typeof(OutOfMemoryException) ||
                     e.GetType() == typeof(OutOfMemoryException) ||
                     e.InnerException?.GetType() == typeof(BelriVo.Core.Data.Models.DatabaseOutOfMemoryException) ||
                     e.GetType() == typeof(BelriVo.Core.Data.Models.DatabaseOutOfMemoryException)
                     )
            {
                builder
                    .ErrorCode(ExportErrorCode.MemoryFull)
                    .Wording(Resources.DrarinixResources.BackupFailMemoryFull);
            }
            else {
                    builder
                        .ErrorCode(ExportErrorCode.CannotWriteToFolder)
                        .Wording(Resources.DrarinixResources.BackupFailInvalidPath);
            }

            _observer.NotifyExportResult(builder.Build());
        }

        public void NotifyStartCancel(string value = null)
        {
            // When value is null, the default sending-or-receiving wording is used.
            var builder = GetResultBuilder()
                .ErrorCode(ExportErrorCode.SendingOrReceiving)
                .Result(ExportResultValue.Fail)
                .Wording(value ?? Resources.DrarinixResources.BackupFailRunningMImap)
                .DialogType(DialogType.OK);

            _observer.NotifyExportResult(builder.Build());
        }

        public void NotifyInvalidPath()
        {
            var builder = GetResultBuilder()
                .ErrorCode(ExportErrorCode.CannotWriteToFolder)
                .Result(ExportResultValue.Fail)
                .Wording(Resources.DrarinixResources.BackupFailInvalidPath)
                .DialogType(DialogType.OK);

            _observer.NotifyExportResult(builder.Build());
        }

        public void NotifyError(CheckVMessageSizeResult error)
        {
            // This base wording and an unset error code remain for any value not matched below.
            var builder = GetResultBuilder()
                .Result(ExportResultValue.Fail)
                .Wording(Resources.DrarinixResources.BackupFailInvalidPath)
                .DialogType(DialogType.OK);

            switch (error)
            {
                case CheckVMessageSizeResult.StorageFull:
                    builder
                        .ErrorCode(ExportErrorCode.StorageFull)
                        .Wording(Resources.DrarinixResources.BackupFailStorageFull);
                    break;

                case CheckVMessageSizeResult.ZipFileTooLarge:
                    builder
                        .ErrorCode(ExportErrorCode.ZipFileTooLarge)
                        .Wording(Resources.DrarinixResources.BackupFailZipFilToolLarge);
                    break;

                // OK is not an error, so callers must only pass failing results.
                case CheckVMessageSizeResult.OK:
                   throw new System.ArgumentException();

                default:
                    break;
            }

            _observer.NotifyExportResult(builder.Build());
        }
    }
}
