/*
 * Handles the import side of message backup. It checks free space against a fixed 100 MiB,
 * extracts zip archives into fresh GUID-named work folders, copies content-URI data into a work
 * folder, lists the extracted files and deletes the work data afterwards. Extracted files are
 * handed to FileHolder, and CleanUpAllAsync later walks its CacheFileNameList to find folders to
 * delete, so cleanup only finds folders recorded by earlier unzips. Path validation always passes
 * for import, and the export-side members throw NotSupportedException.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility.Extensions;
using ICSharpCode.SharpZipLib.Zip;
using DRARINIX.Backup.Import;
using DRARINIX.Utility;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Backup
{
    /**
     * ImportVMessageFileManager.cs
     * インポート時のファイルマネージャー
     */
    public class ImportVMessageFileManager : IVMessageFileManager
    {
        #region Variables

        // デフォルトのSDカード空き領域
        private const long DefaultSizeLimitation = 104857600;

        private IVMessagePathChecker _pathChecker { get; }
        private IVMessageSizeChecker _sizeChecker { get; }

        #endregion

        #region Methods

        // コンストラクタ
        public ImportVMessageFileManager() :
            this(DependencyManager.Instance.Container.Resolve<IVMessagePathChecker>(),
                 DependencyManager.Instance.Container.Resolve<IVMessageSizeChecker>())
        {
        }

        /// <summary>
        /// Substitutes the path checker and resolves the size checker from the container.
        /// </summary>
        internal ImportVMessageFileManager(IVMessagePathChecker pathChecker) :
            this(pathChecker, DependencyManager.Instance.Container.Resolve<IVMessageSizeChecker>())
        {
        }

        /// <summary>
        /// Substitutes the size checker and resolves the path checker from the container.
        /// </summary>
        internal ImportVMessageFileManager(IVMessageSizeChecker sizeChecker) :
            this(DependencyManager.Instance.Container.Resolve<IVMessagePathChecker>(), sizeChecker)
        {
        }

        /// <summary>
        /// Receives every extracted file entry from UnZipAsync; CleanUpAllAsync reads its
        /// CacheFileNameList.
        /// </summary>
        public ImportedFilesHolder FileHolder { get; } = new ImportedFilesHolder();

        internal ImportVMessageFileManager(IVMessagePathChecker pathChecker, IVMessageSizeChecker sizeChecker)
        {
            _pathChecker = pathChecker;
            _sizeChecker = sizeChecker;
        }

        /// バックアップ処理の可否を判定
        /// <returns></returns>
        public Task<CheckVMessageSizeResult> CheckVMessageSizeAsync(string path)
        {
            return Task.Run(() =>
            {
                // DefaultSizeLimitation is 104,857,600 bytes (100 × 1024 × 1024), required as free
                // space whatever the archive's real size; the bool is mapped to OK or StorageFull
                // only.
                return _sizeChecker.CanCreateFileIntoTargetDirectory(DefaultSizeLimitation, path)
                    ? CheckVMessageSizeResult.OK
                    : CheckVMessageSizeResult.StorageFull;
            });
        }

        /// キャッシュファイルの削除
        /// <param name="isTargetSdk29If">フォルダ単位で削除するか</param>
        /// <param name="pathList">削除対象のパス一覧</param>
        public Task CleanUpAllAsync(bool isTargetSdk29If, IList<string> pathList)
        {
            return TaskUtil.RunSync(() =>
            {
                // For each cached file that passes IsValidImportPath, its whole containing folder
                // is deleted, not just the file.
                foreach (string uri in FileHolder.CacheFileNameList)
                {
                    IFile targetZipFile = FileSystemUtil.GetFileSystem().GetFileFromPath(uri);

                    if (null != targetZipFile && _pathChecker.IsValidImportPath(targetZipFile.FullPath))
                    {
                        FileSystemUtil.GetFileSystem().GetFolderFromPath(Path.GetDirectoryName(targetZipFile.FullPath)).DeleteRecursively();
                    }
                }

                foreach (string path in pathList)
                {
                    // When false, each entry is a file path, and its containing folder is deleted
                    // only if both path checks pass. When true, each entry is a folder and is
                    // deleted directly, without path checks.
                    if (!isTargetSdk29If)
                    {
                        IFile targetZipFile = FileSystemUtil.GetFileSystem().GetFileFromPath(path);

                        if (null != targetZipFile && _pathChecker.IsValidImportPath(targetZipFile.FullPath) && _pathChecker.IsValidImportPathForDelete(targetZipFile.FullPath))
                        {
                            FileSystemUtil.GetFileSystem().GetFolderFromPath(Path.GetDirectoryName(targetZipFile.FullPath)).DeleteRecursively();
                        }
                    }
                    else 
                    {
                        IFolder targetZipFile = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);

                        if (null != targetZipFile)
                        {
                            targetZipFile.DeleteRecursively();
                        }
                    }
                }

                return;
            });
        }

        public Task CleanUpAllAsync(string path)
        {
            throw new NotSupportedException();
        }

        public Task CleanUpAsync(string path)
        {
            throw new NotSupportedException();
        }

        /// ファイルオブジェクトのクローズ
        public void CloseStream()
        {
            throw new NotSupportedException();
        }

        public Task<int> CreateZipAsync(string path, string zipFileName, CancellationToken token)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Holds no streams of its own, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// ファイル一覧の取得
        /// <param name="path">SDカード内のVMessage格納パス</param>
        /// <returns>検索済みファイル一覧</returns>
        public async Task<IList<string>> GetFilesAsync(string path)
        {
            // Returns full paths of all files at any depth, or an empty list when the folder
            // cannot be resolved.
            List<string> result = new List<string>();

            IFolder directory = FileSystemUtil.GetFileSystem().GetFolderFromPath(path);
            if (null != directory)
            {
                IList<IFolder> directories = directory.GetFolders();
                foreach (IFolder subDirectory in directories)
                {
                    // Subfolders are walked before the folder's own files are added, so deeper
                    // files come first: A/x is listed before root file y.
                    IList<string> subFiles = await GetFilesAsync(subDirectory.FullPath);
                    result.AddRange(subFiles);
                }

                IList<IFile> files = directory.GetFiles();
                if (null != files)
                {
                    List<string> fileList = files.Select((arg) =>
                    {
                        return arg.FullPath;
                    }).ToList();
                    result.AddRange(fileList);
                }
            }
            
            return result;
        }

        public Task<int> MoveFile(string source, string target)
        {
            throw new NotSupportedException();
        }

        public async Task<int> UnZipAsync(string zipFileName, CancellationToken token)
        {
            IFile srcFile = FileSystemUtil.GetFileSystem().GetFileFromPath(zipFileName);
            // Extraction goes into a new folder beside the archive; the opened read stream is
            // handed over, and the overload disposes it.
            IFolder parentFolder = FileSystemUtil.GetFileSystem().GetFolderFromPath(Path.GetDirectoryName(srcFile.FullPath));

            return await UnZipAsync(parentFolder, srcFile.Open(FileAccess.Read));
        }

        public async Task<int> UnZipAsync(IFolder parentDir, Stream unzipFileStream)
        {
            // The "N" format gives 32 hex digits without hyphens, a new name per call;
            // FailIfExists throws rather than merge into an existing folder.
            IFolder root = parentDir.CreateFolder(Guid.NewGuid().ToString("N"), CreationCollisionOption.FailIfExists);

            // The using disposes the caller's stream even when extraction throws.
            using (unzipFileStream)
            {
                using (ZipInputStream unzipInputStream = new ZipInputStream(unzipFileStream))
                {
                    ZipEntry entry;
                    while (null != (entry = unzipInputStream.GetNextEntry()))
                    {
                        // Entries that resolve outside root, such as "../x", are skipped without
                        // failing the extraction.
                        if (!IsEntryInsideFolder(root, entry.Name))
                        {
                            continue;
                        }

                        if (entry.IsDirectory)
                        {
                            root.CreateFolder(entry.Name, CreationCollisionOption.OpenIfExists);
                        }
                        else
                        {
                            // Hold receives the zip stream positioned at this entry's data; the
                            // next GetNextEntry call moves past it.
                            await FileHolder.Hold(root, entry.Name, unzipInputStream);
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The trailing separator stops sibling prefixes from matching. With root "/w/abc", entry
        /// "d/m" resolves to "/w/abc/d/m" and passes; "../x" resolves to "/w/x", and a folder
        /// "/w/abcd" would not match "/w/abc/".
        /// </summary>
        private static bool IsEntryInsideFolder(IFolder root, string entryName)
        {
            string rootPath = Path.GetFullPath(root.FullPath);
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                rootPath += Path.DirectorySeparatorChar;
            }
            string targetPath = Path.GetFullPath(Path.Combine(rootPath, entryName));
            return targetPath.StartsWith(rootPath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Import sources are not checked at this layer.
        /// </summary>
        public Task<bool> ValidatePathAsync(string path)
        {
            return Task.Run(() =>
            {
                return true;
            });
        }

        public Task<int> WriteAsync(string path, string data)
        {
            throw new NotSupportedException();
        }

        public Task<int> CheckZipSizeAsync(string path, long limit)
        {
            throw new NotSupportedException();
        }

        public async Task<string> CopyUriTo(ContentUriHelper.IReader uriReader, Uri uri, IFolder workDir)
        {
            // The file name is the last segment of the URI path; FailIfExists makes a second URI
            // with the same name in one work folder throw.
            string fileName = Path.GetFileName(uri.AbsolutePath);
            IFile outFile = workDir.CreateFile(fileName, CreationCollisionOption.FailIfExists);

            using (var srcStream = uriReader.GetStream(uri))
            using (var outFileStream = outFile.Open(FileAccess.ReadWrite))
            {
                // Copies with a 32 KiB buffer; both streams close before the new file's full path
                // is returned.
                await srcStream.CopyToAsync(outFileStream, 32 * 1024);
            }
            return outFile.FullPath;
        }
        #endregion
    }
}
