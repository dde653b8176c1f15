/*
 * Handles the export side of message backup. WriteAsync appends UTF-8 text to output files that
 * are created on first use, with large payloads routed to a separate extension file.
 * CreateZipAsync packs each subfolder's files into one archive, and MoveFile moves a file to a
 * target directory after existence and free-space checks. The CleanUp methods delete work files.
 * The main and extension streams and the shared base file name stay open across WriteAsync calls
 * until CloseStream or Dispose releases them. CheckVMessageSizeAsync is the pre-flight gate on
 * estimated export size and free space, and the import-side members of the interface throw
 * NotSupportedException.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility.Extensions;
using ICSharpCode.SharpZipLib.Zip;
using DRARINIX.Backup;
using DRARINIX.Utility;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Backup
{
    /// ExportVMessageFileManager.cs
    /// エクスポート時のファイルマネージャー
    public class ExportVMessageFileManager : IVMessageFileManager
    {
        #region Variables Declaration
        /// <summary>
        /// Base name of the current main file; extension files derive their names from it, which
        /// ties them to the main file of the same run, and CloseStream clears it.
        /// </summary>
        private string _vmgFileName { get; set; } = null;

        /// <summary>
        /// Main output stream, opened by the first write at or under the size threshold and reused
        /// by later such writes until CloseStream.
        /// </summary>
        private Stream _stream { get; set; } = null;
        
        /// <summary>
        /// Stream for writes larger than BACKUP_VMG_START_LENGTH, kept apart from the main stream
        /// but with the same open-until-CloseStream lifetime.
        /// </summary>
        private Stream _extStream { get; set; } = null;

        private IVMessagePathChecker _pathChecker { get; }
        private IVMessageExportSizeCalculator _calculator { get; }

        private bool disposedValue = false;

        /// <summary>
        /// 5 × 1024 × 1024 = 5,242,880 bytes; a WriteAsync payload whose UTF-8 byte count is above
        /// this goes to the extension file.
        /// </summary>
        private const long BACKUP_VMG_START_LENGTH = 5 * 1024 * 1024;
        private const int BACKUP_CHUNK_LENGTH = 1024 * 1024;
        #endregion
        #region Methods
        /// コンストラクタ
        public ExportVMessageFileManager() :
            this(DependencyManager.Instance.Container.Resolve<IVMessagePathChecker>())
        {
        }

        /// コンストラクタ
        /// <param name="checker">パスチェック</param>
        public ExportVMessageFileManager(IVMessagePathChecker checker)
        {
            _pathChecker = checker;
            // The public constructors always build a VMessageExportSizeCalculator here; only the
            // internal overloads let a different calculator be passed in.
            _calculator = new VMessageExportSizeCalculator();
        }

        internal ExportVMessageFileManager(IVMessagePathChecker checker, IVMessageExportSizeCalculator calculator)
        {
            _pathChecker = checker;
            _calculator = calculator;
        }

        internal ExportVMessageFileManager(IVMessageExportSizeCalculator calculator)
            : this(DependencyManager.Instance.Container.Resolve<IVMessagePathChecker>(), calculator)
        {
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated Dispose calls into no-ops, so the streams are closed at most
            // once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    CloseStream();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// パスの検証
        /// <param name="path">対象パス</param>
        /// <returns>true: OK, false: NG</returns>
        public async Task<bool> ValidatePathAsync(string path)
        {
            // The path check runs on the thread pool, and its bool is passed through unchanged.
            return await Task.Run(() =>
            {
                return _pathChecker.IsValidExportPath(path);
            });
        }

        /// ZIP化処理
        /// <param name="path">対象パス</param>
        /// <param name="zipFileName">出力ファイル名</param>
        /// <param name="token">キャンセル状態をチェックするキャンセルトークン</param>
        public async Task<int> CreateZipAsync(string path, string zipFileName, CancellationToken token)
        {
            // Opens the folder at path, creating it if missing; only its immediate subfolders are
            // read below, so files lying directly in path are not archived.
            IFolder baseFolder = FileSystemUtil.GetFileSystem().GetFolderFromPath(path).CreateFolder(path, CreationCollisionOption.OpenIfExists);
            IList<IFolder> directories = baseFolder.GetFolders();
            // With no subfolders there is nothing to export, so the NoMail code is returned and no
            // zip file is created.
            if (directories.Count() <= 0)
            {
                return ExportErrorCode.NoMail.ToInt();
            }
            // ReplaceExisting overwrites a zip of the same name left from an earlier run.
            IFile zipFile = baseFolder.CreateFile(zipFileName, CreationCollisionOption.ReplaceExisting);

            using (var zipStream = zipFile.Open(FileAccess.ReadWrite))
            {
                using (ZipOutputStream zipOutput = new ZipOutputStream(zipStream))
                {
                    // Level 9 is the strongest deflate setting; with Zip64 off the archive keeps
                    // classic zip headers.
                    zipOutput.SetLevel(9);
                    zipOutput.UseZip64 = UseZip64.Off;

                    foreach (IFolder directory in directories)
                    {
                        foreach (IFile file in directory.GetFiles())
                        {
                            // Entry names keep one folder level: file "m1" in subfolder "A"
                            // becomes "A" + separator + "m1", using the platform separator from
                            // Path.Combine.
                            ZipEntry entry = new ZipEntry(Path.Combine(directory.Name, file.Name));
                            // Cancellation is checked once per file, before its entry starts; the
                            // thrown OperationCanceledException leaves through the using blocks,
                            // which close the zip and file streams.
                            token.ThrowIfCancellationRequested();
                            zipOutput.PutNextEntry(entry);

                            using (var fileReadStream = file.Open(FileAccess.ReadWrite))
                            {
                                fileReadStream.CopyTo(zipOutput);
                            }

                            zipOutput.CloseEntry();
                        }
                    }

                    // ZipOutputStream then does not close zipStream itself; Finish writes the
                    // archive's central directory, and the outer using disposes the file stream
                    // afterwards.
                    zipOutput.IsStreamOwner = false;
                    await zipOutput.FlushAsync();
                    zipOutput.Finish();
                }
            }

            // Zero means success, matching the int codes such as ExportErrorCode.NoMail returned
            // above.
            return 0;
        }

        public Task<int> MoveFile(string source, string target)
        {
            // The checks run in order: source exists, target directory exists, enough free space
            // for the source. Each failure throws instead of returning a code, and on success the
            // file keeps its name in target and replaces any same-named file.
            return TaskUtil.RunSync(() =>
            {
                // 移動対象ファイルの存在確認
                IFile file = FileSystemUtil.GetFileSystem().GetFileFromPath(source);
                if (file == null)
                {
                    throw new FileNotFoundException("request source file=" + source);
                }
                // 移動先SDカードのバックアップディレクトリの存在確認
                if (!Directory.Exists(target))
                {
                    throw new FileNotFoundException(
                        "Directory is notthing. Directory=" + target);
                }
                // 移動先ディレクトリの空き容量確認
                if (!DependencyManager.Instance.Container.Resolve<IVMessageSizeChecker>().CanCreateFileIntoTargetDirectory(source, target))
                {
                    throw new StorageFullException(
                        "Directory free space is not enough. Directory=" + target);
                }
                file.Move(Path.Combine(target, file.Name), NameCollisionOption.ReplaceExisting);
                return 0;
            });
        }

        public void CloseStream()
        {
            // Null-conditional calls make this a no-op for streams never opened; clearing
            // _vmgFileName makes the next write start a new main and extension pair with a fresh
            // timestamp.
            _stream?.Flush();
            _stream?.Dispose();
            _stream = null;
            _vmgFileName = null;

            _extStream?.Flush();
            _extStream?.Dispose();
            _extStream = null;
        }

        /// <summary>
        /// Names come from dateTime plus the counter ex; when names for ex 0 and 1 already exist,
        /// the third call with ex 2 creates the file.
        /// </summary>
        internal async Task<IFile> CreateVmgFileAsync(IFolder folder, string dateTime, bool isExt, int ex = 0)
        {
            IFile file = null;
            string fileName;
            if (isExt)
            {
                // If no main file exists yet, for example when the first write of a run is large,
                // a base name is made here from dateTime and ex and kept for later extension
                // names.
                if (string.IsNullOrEmpty(_vmgFileName))
                {
                    _vmgFileName = BackupFileUtility.MakeVmgFileName(dateTime, ex);
                }

                fileName = BackupFileUtility.MakeExtFileNameFromVmgName(_vmgFileName, ex);
            }
            else
            {
                fileName = BackupFileUtility.MakeVmgFileName(dateTime, ex);
            }

            try
            {
                file = folder.CreateFile(fileName, CreationCollisionOption.FailIfExists);
            }
            catch (IOException) when (File.Exists(Path.Combine(folder.FullPath, fileName)))
            {
                // Only a name collision is retried; recursion keeps increasing ex until a free name
                // is found or a different error escapes.
                file = await CreateVmgFileAsync(folder, dateTime, isExt, ex + 1);
            }

            return file;
        }

        internal async Task<Stream> GetStream(string path, bool isExt)
        {
            // Returning the cached stream of the requested kind makes consecutive writes append to
            // the same file.
            var stream = isExt ? _extStream : _stream;
            if (stream != null)
            {
                return stream;
            }

            var folder = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);
            // yyyyMMddHHmmss has one-second resolution, so two files started in the same second
            // get the same base name and depend on the ex retry in CreateVmgFileAsync.
            IFile file = await CreateVmgFileAsync(folder, DateTime.Now.ToString("yyyyMMddHHmmss"), isExt);

            if (isExt)
            {
                return _extStream = file.Open(FileAccess.ReadWrite);
            }
            else
            {
                // Recording the created main file's name lets later extension files derive their
                // names from it.
                _vmgFileName = file.Name;
                return _stream = file.Open(FileAccess.ReadWrite);
            }
        }

        public async Task<int> WriteAsync(string path, string data)
        {
            byte[] buf = Encoding.UTF8.GetBytes(data);
            // Routing is decided per call on the byte count, not the character count. A 6 MiB
            // (6,291,456-byte) payload goes to the extension stream, while exactly 5,242,880 bytes
            // stays in the main file, and multibyte text crosses the limit sooner.
            bool isExt = BACKUP_VMG_START_LENGTH < buf.Length;
            var outStream = await GetStream(path, isExt);

            await outStream.WriteAsync(buf, 0, buf.Length);

            // 利便性UP施策: Android端末でPCから閲覧するためには、スキャンを入れる
            DependencyManager.Instance.Container.Resolve<IMediaScannerService>().ScanFile(path, null, null);

            // Returns the number of bytes written, not the number of characters.
            return buf.Length;
        }

        /// <summary>
        /// Deletes every file at any depth first, then each top-level subfolder tree; the folder at
        /// path itself is kept.
        /// </summary>
        public async Task CleanUpAllAsync(string path)
        {
            IFolder directory = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);
            if (null != directory)
            {
                IList<IFile> files = await GetAllFilesAsync(directory);
                foreach (IFile file in files)
                {
                    file.Delete();
                }

                IList<IFolder> folders = directory.GetFolders();
                foreach (IFolder folder in folders)
                {
                    folder.DeleteRecursively();
                }
            }
        }

        public async Task CleanUpAsync(string path)
        {
            IFolder directory = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);
            if (null != directory)
            {
                IList<IFile> files = await GetAllFilesAsync(directory);
                IEnumerable<IFile> filter = files.Where((arg) =>
                {
                    // The match is case-insensitive, so ".ZIP" files are skipped as well; every
                    // other file at any depth is deleted.
                    return !arg.Name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase);
                });
                foreach (IFile file in filter)
                {
                    file.Delete();
                }

                // The list holds every folder at any depth, each parent listed before its
                // descendants.
                IList<IFolder> folders = await GetAllFoldersAsync(directory);
                foreach (IFolder folder in folders)
                {
                    folder.DeleteRecursively();
                }
            }
        }

        /// <summary>
        /// Depth-first collection: a folder's own files come before its subfolders' files, e.g.
        /// root files, then A's, then A/B's, then the next sibling of A.
        /// </summary>
        internal static async Task<IList<IFile>> GetAllFilesAsync(IFolder directory)
        {
            List<IFile> allFiles = new List<IFile>();
            IList<IFile> files = directory.GetFiles();
            allFiles.AddRange(files);

            IList<IFolder> subFolders = directory.GetFolders();
            foreach (IFolder subFolder in subFolders)
            {
                IList<IFile> subFiles = await GetAllFilesAsync(subFolder);
                allFiles.AddRange(subFiles);
            }

            return allFiles;
        }

        internal static async Task<IList<IFolder>> GetAllFoldersAsync(IFolder directory)
        {
            List<IFolder> allFolders = new List<IFolder>();
            IList<IFolder> subFolders = directory.GetFolders();
            allFolders.AddRange(subFolders);

            foreach (IFolder subFolder in subFolders)
            {
                IList<IFolder> allSubFolders = await GetAllFoldersAsync(subFolder);
                allFolders.AddRange(allSubFolders);
            }

            return allFolders;
        }

        /// バックアップ処理の可否を判定
        /// <returns>CannotGetSize: サイズ取得失敗, ZipFileTooLarge: ZIPファイルのサイズオーバー, StorageFull: 空き容量不足, OK: バックアップできる</returns>
        public async Task<CheckVMessageSizeResult> CheckVMessageSizeAsync(string path)
        {
            var resultValue = await _calculator.CalcExportVMessageSizeAsync();
            if (resultValue.Result != ExportResultValue.Success)
            {
                // Any calculation result other than Success blocks the export before the size
                // limits are looked at.
                return CheckVMessageSizeResult.CannotGetSize;
            }

            double exportSize = resultValue.Size;

            // zipファイルの最大サイズ以上ならZIPファイルエラーとする
            if (exportSize > 2147483648d)
            {
                return CheckVMessageSizeResult.ZipFileTooLarge;
            }
            // The free-space check uses the same estimated size against path.
            if (!DependencyManager.Instance.Container.Resolve<IVMessageSizeChecker>().CanCreateFileIntoTargetDirectory(exportSize, path))
            {
                return CheckVMessageSizeResult.StorageFull;
            }

            return CheckVMessageSizeResult.OK;
        }
        #endregion

        /// <summary>
        /// This and the other members that throw NotSupportedException are import-side operations
        /// of the shared interface.
        /// </summary>
        public Task CleanUpAllAsync(bool isTargetSdk29If, IList<string> path)
        {
            throw new NotSupportedException();
        }

        public Task<int> UnZipAsync(string zipFileName, CancellationToken token)
        {
            throw new NotSupportedException();
        }

        public Task<int> UnZipAsync(IFolder root, Stream unzipFileStream)
        {
            throw new NotSupportedException();
        }

        public Task<IList<string>> GetFilesAsync(string path)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns -1 when the folder cannot be resolved. It throws ZipSizeOverException at the
        /// first .zip file at any depth whose length reaches limit, so with a limit of 100 a
        /// 100-byte zip throws; otherwise it returns 0.
        /// </summary>
        public async Task<int> CheckZipSizeAsync(string path, long limit)
        {
            IFolder directory = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);
            if (null == directory)
            {
                return -1;
            }

            IList<IFile> zipFiles = await GetAllFilesAsync(directory);
            IEnumerable<IFile> filter = zipFiles.Where((arg) =>
            {
                return arg.Name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase);
            });

            foreach (var file in filter)
            {
                using (var stream = file.Open(FileAccess.Read))
                {
                    if (stream.Length >= limit)
                    {
                        throw new ZipSizeOverException("zip file too large");
                    }
                }
            }

            return 0;
        }

        public Task<string> CopyUriTo(ContentUriHelper.IReader uriReader, Uri uri, IFolder folder)
        {
            throw new NotSupportedException();
        }
    }
}
