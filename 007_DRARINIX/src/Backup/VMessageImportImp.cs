/*
 * Drives a vMessage restore and reports its outcome to an observer. UnZipAsync fills ImportFiles
 * from the source: it unpacks zip archives, scans the valid directories and copies or adds the
 * loose files, then drops .zip entries and computes the total size for the progress notification.
 * ImportMessage and ImportSetting then hand that list to the import operation, sharing one
 * cancellation token so that Cancel stops any running step. Each Notify method fills a
 * VMessageImportResultBuilder, seeded with the source's package and class name, and passes the
 * built result to the observer. Dispose releases the token, deletes the working files and closes
 * the notification.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Notification;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    /// <summary>
    /// Fluent builder: each setter stores one value and returns the same instance so calls can be
    /// chained. Any field never set reaches Build as its default, such as null for the id list or
    /// zero for the counts.
    /// </summary>
    class VMessageImportResultBuilder
    {
        string _packageName { get; set; }
        string _className { get; set; }
        string _fileName { get; set; }
        ImportResultValue _result { get; set; }
        int _successCount { get; set; }
        int _totalCount { get; set; }
        ImportErrorCode _errorCode { get; set; }
        DialogType _dialogType { get; set; }
        string _wording { get; set; }
        IAccount _account { get; set; }
        IList<long> _messageIds { get; set; }
        double _elapsedTime { get; set; }

        internal VMessageImportResultBuilder PackageName(string value)
        {
            _packageName = value;
            return this;
        }

        internal VMessageImportResultBuilder ClassName(string value)
        {
            _className = value;
            return this;
        }

        internal VMessageImportResultBuilder Result(ImportResultValue value)
        {
            _result = value;
            return this;
        }

        internal VMessageImportResultBuilder SuccessCount(int value)
        {
            _successCount = value;
            return this;
        }

        internal VMessageImportResultBuilder TotalCount(int value)
        {
            _totalCount = value;
            return this;
        }

        internal VMessageImportResultBuilder ErrorCode(ImportErrorCode value)
        {
            _errorCode = value;
            return this;
        }

        internal VMessageImportResultBuilder DialogType(DialogType value)
        {
            _dialogType = value;
            return this;
        }

        internal VMessageImportResultBuilder Wording(string value)
        {
            _wording = value;
            return this;
        }

        internal VMessageImportResultBuilder Account(IAccount value)
        {
            _account = value;
            return this;
        }

        internal VMessageImportResultBuilder MessageIds(IList<long> value)
        {
            _messageIds = value;
            return this;
        }

        internal VMessageImportResultBuilder ElapsedTime(double value)
        {
            _elapsedTime = value;
            return this;
        }

        /// <summary>
        /// Copies every stored value into a new result object, so one builder can be read again
        /// after Build.
        /// </summary>
        internal VMessageImportResult Build()
        {
            return new VMessageImportResult
            {
                PackageName = _packageName,
                ClassName = _className,
                Result = _result,
                SuccessCount = _successCount,
                TotalCount = _totalCount,
                ErrorCode = _errorCode,
                DialogType = _dialogType,
                Wording = _wording,
                Account = _account,
                MessageIds = _messageIds,
                ElapsedTime = _elapsedTime,
            };
        }
    }


    /// <summary>
    /// Vmessageのインポートを管理するクラス
    /// </summary>
    public class VMessageImportImp : IVMessageImportTemplate, IDisposable
    {
        const string LOG_TAG = nameof(VMessageImportImp);
        ImportSource _source { get; }
        INetworkChecker _checker { get; }
        IVMessagePathChecker _pathChecker { get; }
        IVMessageObserver _observer { get; }
        IVMessageImportOperation _operation { get; }
        IVMessageFileManager _fileManager { get; }
        AccountManager _accountManager { get; }
        IProgressNotification _notification { get; }
        /// <summary>
        /// Shared by the unzip and import steps so that a single Cancel call reaches whichever of
        /// them is running.
        /// </summary>
        CancellationTokenSource _tokenSource { get; set; } = new CancellationTokenSource();
        /// <summary>
        /// Starts empty and is filled by UnZipAsync, unless the internal constructor supplies a
        /// preset list.
        /// </summary>
        public List<string> ImportFiles { get; private set; } = new List<string>();
        readonly ContentUriHelper.IReader _uriReader;

        /// <summary>
        /// インポートのインスタンスを作成します
        /// </summary>
        /// <param name="source">ソース情報</param>
        /// <param name="observer">VMessage処理側のオブザーバ</param>
        /// <param name="checker">検証ツール</param>
        /// <param name="pathChecker">パスチェック処理</param>
        /// <param name="fileManager">ファイル操作</param>
        /// <param name="operation">vMessageの操作</param>
        /// <param name="manager">Accountの操作</param>
        /// <param name="notification">プログレス通知</param>
        /// <param name="uriReader">SDK29以上用の操作クラス</param>
        public VMessageImportImp(ImportSource source, IVMessageObserver observer, INetworkChecker checker, IVMessagePathChecker pathChecker, IVMessageFileManager fileManager, IVMessageImportOperation operation, AccountManager manager, IProgressNotification notification, ContentUriHelper.IReader uriReader)
        {
            _source = source;
            _observer = observer;
            _checker = checker;
            _pathChecker = pathChecker;
            _fileManager = fileManager;
            _operation = operation;
            _accountManager = manager;
            _notification = notification;
            _uriReader = uriReader;
        }

        /// <summary>
        /// Presets the file list and its total size. A positive size here stops SetImportFilesSize
        /// from recalculating it.
        /// </summary>
        internal VMessageImportImp(ImportSource source, IVMessageObserver observer, INetworkChecker checker, IVMessagePathChecker pathChecker, IVMessageFileManager fileManager, IVMessageImportOperation operation, AccountManager manager, IProgressNotification notification, List<string> files, long size, ContentUriHelper.IReader uriReader)
        : this(source, observer, checker, pathChecker, fileManager, operation, manager, notification, uriReader)
        {
            ImportFiles = files;
            ImportFilesSize = size;
        }

        public void Cancel()
        {
            // After Dispose the token source has already been disposed, and calling Cancel on a
            // disposed CancellationTokenSource would throw ObjectDisposedException.
            if (_disposed)
            {
                return;
            }
            _tokenSource.Cancel();
        }

        public async Task CleanUpAllAsync()
        {
            // Legacy mode hands the source paths straight to the file manager. The newer mode
            // deletes what sits under the working root instead.
            if (!_source.IsTargetSdk29If)
            {
                //旧バックアップ削除処理
                await _fileManager.CleanUpAllAsync(false, _source.Path);
            }
            else
            {
                //新バックアップ削除処理
                var paths = new List<string>();
                // Only the immediate subdirectories and files of WorkPathRoot are gathered; the
                // file manager is told that these are working copies.
                paths.AddRange(Directory.GetDirectories(_source.WorkPathRoot));
                paths.AddRange(Directory.GetFiles(_source.WorkPathRoot));
                await _fileManager.CleanUpAllAsync(true, paths);
            }
        }

        #region private/protected

        #region IDisposable

        bool _disposed = false;

        public void Dispose()
        {
            Dispose(true);
        }

        void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set before the cleanup runs, so a second Dispose call, or one made during cleanup,
            // returns at once.
            _disposed = true;

            if (disposing)
            {
                _tokenSource.Dispose();
                // Runs the asynchronous cleanup synchronously because Dispose cannot await. The
                // working files are therefore gone by the time Dispose returns.
                TaskUtil.RunSync(async () => await CleanUpAllAsync());
                _notification.Close();
            }
        }

        #endregion

        #endregion

        public long ImportFilesSize { get; private set; }

        public async Task<int> ImportMessage()
        {
            // Only files ending in .vmg, in any letter case under the current culture, go to the
            // message import. ImportSetting receives the whole list.
            var files = ImportFiles.Where(arg => arg.EndsWith(".vmg", StringComparison.CurrentCultureIgnoreCase)).ToList();
            var result = await _operation.ImportMessageAsync(_fileManager, files, _tokenSource.Token, _notification);
            return result;
        }

        public async Task<int> ImportSetting()
        {
            var result = await _operation.ImportSettingAsync(_fileManager, ImportFiles, _tokenSource.Token, _notification);
            return result;
        }

        public async Task<int> DoInitialSync()
        {
            var result = await _operation.DoInitialSyncForImapAccountsAsync();
            return result;
        }

        /// <summary>
        /// Every result starts from this builder, so the observer can always tell which package and
        /// class the result belongs to.
        /// </summary>
        VMessageImportResultBuilder GetResultBuilder()
        {
            VMessageImportResultBuilder builder = new VMessageImportResultBuilder();
            builder.PackageName(_source.PackageName);
            builder.ClassName(_source.ClassName);
            return builder;
        }

        public void NotifyCancel()
        {
            var builder = GetResultBuilder().
                ErrorCode(ImportErrorCode.Cancel).
                Result(ImportResultValue.Fail).
                Wording(DRARINIX.Resources.DrarinixResources.RestoreCancel).
                DialogType(DialogType.OK);

            _observer.NotifyImportResult(builder.Build());
        }

        public void NotifyComplete()
        {
            // Counts, account and message ids are read from the operation when this runs, so it
            // reports correct figures only after the import steps have finished.
            var builder = GetResultBuilder().
                Result(ImportResultValue.Success).
                Wording(DRARINIX.Resources.DrarinixResources.RestoreSuccess).
                TotalCount(_operation.TotalCount).
                SuccessCount(_operation.SuccessCount).
                DialogType(DialogType.OK).
                Account(_operation.NotifyAccount).
                MessageIds(_operation.MessageIds).
                ElapsedTime(_notification.ElapsedTime());

            _observer.NotifyImportResult(builder.Build());
        }

        public void NotifyError(Exception e)
        {
            var builder = GetResultBuilder();
            builder.Result(ImportResultValue.Fail).
                DialogType(DialogType.OK);
            // Types must match exactly on the exception itself or on its direct inner exception,
            // so a subclass or a cause nested two levels deep goes to the final branch. The checks
            // run in order, and cancellation wins. For example, an exception whose inner exception
            // is a TaskCanceledException is reported as Cancel even if other types are involved.
            if (e.InnerException?.GetType() == typeof(TaskCanceledException) ||
                    e.GetType() == typeof(TaskCanceledException))
            {
                builder.ErrorCode(ImportErrorCode.Cancel).
                    Wording(DRARINIX.Resources.DrarinixResources.RestoreCancel);
            }
            else if (e.InnerException?.GetType() == typeof(FileNotFoundException) ||
                    e.GetType() == typeof(FileNotFoundException))
            {
                builder.ErrorCode(ImportErrorCode.NoFolder).
                    Wording(DRARINIX.Resources.DrarinixResources.RestoreFileNotFound);
            }
            else if (e.InnerException?.GetType() == typeof(OutOfMemoryException) ||
                    e.GetType() == typeof(OutOfMemoryException) ||
                    e.InnerException?.GetType() == typeof(DatabaseOutOfMemoryException) ||
                    e.GetType() == typeof(DatabaseOutOfMemoryException))
            {
                builder.ErrorCode(ImportErrorCode.MemoryFull).
                    Wording(DRARINIX.Resources.DrarinixResources.RestoreMemoryFull);
            }
            else if (e.GetType() == typeof(AccountBackupRestoreException))
            {
                builder.ErrorCode(ImportErrorCode.AccountError).
                    Wording(DRARINIX.Resources.DrarinixResources.RestoreFailAccount);
            }
            else
            {
                // Any unrecognised exception is reported with the same code and wording as a
                // missing file.
                builder.ErrorCode(ImportErrorCode.NoFolder).
                    Wording(DRARINIX.Resources.DrarinixResources.RestoreFileNotFound);
            }
            _observer.NotifyImportResult(builder.Build());
        }

        /// <summary>
        /// A null argument falls back to the default wording about a running send or receive; the
        /// error code stays the same either way.
        /// </summary>
        public void NotifyStartCancel(string value = null)
        {
            var builder = GetResultBuilder().
                ErrorCode(ImportErrorCode.SendingOrReceiving).
                Result(ImportResultValue.Fail).
                Wording(value ?? DRARINIX.Resources.DrarinixResources.RestoreFailRunningMImap).
                DialogType(DialogType.OK);
            _observer.NotifyImportResult(builder.Build());
        }

        public void NotifyInvalidPath()
        {
            var builder = GetResultBuilder().
                ErrorCode(ImportErrorCode.NoFolder).
                Result(ImportResultValue.Fail).
                Wording(DRARINIX.Resources.DrarinixResources.RestoreFileNotFound).
                DialogType(DialogType.OK);
            _observer.NotifyImportResult(builder.Build());
        }

        public void NotifyNotExistsAccount()
        {
            var builder = GetResultBuilder().
                ErrorCode(ImportErrorCode.NotProvisioning).
                Result(ImportResultValue.Fail).
                Wording(DRARINIX.Resources.DrarinixResources.RestoreProvisioningError).
                DialogType(DialogType.OK);
            _observer.NotifyImportResult(builder.Build());
        }

        public void NotifyError(CheckVMessageSizeResult error)
        {
            // The wording set here stays only for values not named in the switch, and those
            // results carry no error code. StorageFull and ZipFileTooLarge each replace the
            // wording and add a code.
            var builder = GetResultBuilder().
                Result(ImportResultValue.Fail).
                Wording(DRARINIX.Resources.DrarinixResources.RestoreFileNotFound).
                DialogType(DialogType.OK);
            switch (error)
            {
                case CheckVMessageSizeResult.StorageFull:
                    builder.ErrorCode(ImportErrorCode.StorageFull).
                        Wording(DRARINIX.Resources.DrarinixResources.RestoreStorageFull);
                    break;
                case CheckVMessageSizeResult.ZipFileTooLarge:
                    builder.ErrorCode(ImportErrorCode.NoFolder).
                        Wording(DRARINIX.Resources.DrarinixResources.BackupFailZipFilToolLarge);
                    break;
                case CheckVMessageSizeResult.OK:
                    // OK is not an error, so it is rejected with an exception. Callers must pass
                    // only a failing result from CheckVMessageSizeAsync.
                    throw new ArgumentException();
            }
            _observer.NotifyImportResult(builder.Build());
        }

        public bool TryLock(Action action)
        {
            return _checker.TryLock(action);
        }

        public async Task<int> UnZipAsync()
        {
            //Zip記載場所解凍
            if (_source.Format == ImportFormat.Zip)
            {
                // Legacy mode unzips each archive from its source path. The newer mode reads each
                // content URI as a stream and unpacks it into the working path mapped to that URI.
                if (!_source.IsTargetSdk29If)
                {
                    foreach (var path in _source.Path)
                    {
                        await _fileManager.UnZipAsync(path, _tokenSource.Token);
                    }
                }
                else
                {
                    foreach (var uri in _source.Datas)
                    {
                        await _fileManager.UnZipAsync(_source.WorkPaths[uri], _uriReader.GetStream(uri));
                    }
                }
            }

            // Only paths that the path checker accepts as import directories are scanned, and
            // every file they return is added to the list.
            var dirs = !_source.IsTargetSdk29If ? _source.Path.Where(arg => _pathChecker.IsValidImportPathForDirectory(arg)).ToList() : _source.WorkPaths.Values.Select(f => f.FullPath).Where(arg => _pathChecker.IsValidImportPathForDirectory(arg)).ToList();
            foreach (var dir in dirs)
            {
                ImportFiles.AddRange(await _fileManager.GetFilesAsync(dir));
            }
            //Zip解凍場所・復元対象ファイル記載場所On外のメールファイルを復元対象ファイル格納場所に移動・コピー。vmgとvmsのみ
            // SDK29以前は、vmg,vms,Zipがパスの中に含まれる
            // SDK29以降は、vmg,vms,Zipが direcoty + Uri.GetLastPathSegment() (上記と同名になるように)
            // Uriから IFile を取得し、sourceはIUriからGetLastPathSegmentした名前が入っている
            // targetはLocalPath localStorageから
            var notValidFiles = !_source.IsTargetSdk29If ? _source.Path.Where(dir => !dirs.Contains(dir)) : await Task.WhenAll(_source.Datas.Select(async uri => await _fileManager.CopyUriTo(_uriReader, uri, _source.WorkPaths[uri])));
            if (_source.Format == ImportFormat.Zip)
            {
                // For a zip import each remaining entry stands for an archive, so all files in its
                // parent directory are added. Other formats add the entries themselves.
                foreach (var notValidFile in notValidFiles)
                {
                    var files = await _fileManager.GetFilesAsync(Path.GetDirectoryName(notValidFile));
                    ImportFiles.AddRange(files);
                }
            }
            else
            {
                ImportFiles.AddRange(notValidFiles);
            }
            //Zipファイルを除外する
            ImportFiles = ImportFiles.Where(arg => !arg.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)).ToList();
            SetImportFilesSize();
            _notification.Show(ImportFilesSize);
            // The return value is always 0; failures reach the caller only as exceptions.
            return 0;
        }

        internal void SetImportFilesSize()
        {
            // Sums only when no size has been set yet and there is at least one file. A positive
            // preset size is kept, and an empty list leaves the size at 0.
            if (ImportFilesSize <= 0 && ImportFiles.Count > 0)
            {
                ImportFilesSize = ImportFiles.Sum(f =>
                {
                    // Each file is opened in turn, and the async read is blocked on. The length is
                    // taken through CountedStream, and both streams are disposed before the next
                    // file. For example, files of 100 and 250 bytes give 350.
                    using (var raw = TaskUtil.GetResult(() => LocalStorage.GetReadableStreamAsync(f)))
                    using (var stream = new CountedStream(raw))
                    {
                        return stream.Length;
                    }
                });
            }
        }

        public async Task<bool> ValidatePathAsync()
        {
            // Sdk29以上はvmg・vmsの所在データを判別できない為、アクセス判定不可能とする
            if (_source.IsTargetSdk29If) { return true; }

            // Stops at the first path the file manager rejects. An empty path list passes.
            foreach (var path in _source.Path)
            {
                var validate = await _fileManager.ValidatePathAsync(path);
                if (!validate)
                {
                    return false;
                }
            }

            return true;
        }

        public async Task<CheckVMessageSizeResult> CheckVMessageSizeAsync()
        {
            // Legacy mode checks the source paths; the newer mode checks the full paths of the
            // working copies.
            var items = !_source.IsTargetSdk29If ? _source.Path : _source.WorkPaths.Values.Select(f => f.FullPath).ToList();

            foreach (var path in items)
            {
                // Returns the first non-OK result and leaves the remaining paths unchecked, so OK
                // means every path passed.
                var vMessageResult = await _fileManager.CheckVMessageSizeAsync(path);
                if (vMessageResult != CheckVMessageSizeResult.OK)
                {
                    return vMessageResult;
                }
            }

            return CheckVMessageSizeResult.OK;
        }

        public async Task<bool> ExistsAccountAsync()
        {
            // True when the account manager returns at least one account.
            return (await _accountManager.GetAllAccountAsync()).Any();
        }
    }
}
