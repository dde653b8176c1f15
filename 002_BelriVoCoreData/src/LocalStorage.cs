using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.NetStandardStorage;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;
using BelriVo.Core.Utility.Extensions;
using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// All members are static and share one file-system source, so tests or platforms without the
    /// plugin affect every caller at once.
    /// </summary>
    public static class LocalStorage
    {
        private static IFileSystem _fileSystem;

        public static IFileSystem FileSystem
        {
            // The platform implementation wins whenever it is available; the injected instance is
            // used only when the plugin throws PlatformNotSupportedException, and the original
            // exception is rethrown if none was injected.
            get
            {
                try
                {
                    return CrossStorage.FileSystem;
                }
                catch (PlatformNotSupportedException)
                {
                    if (_fileSystem != null)
                        return _fileSystem;
                    throw;
                }
            }
            // Internal so only this assembly (or its friends) can substitute a file system, for
            // platforms where CrossStorage is not supported.
            internal set => _fileSystem = value;
        }

        //Root directory for the local storage
        public static IFolder RootDirectory => FileSystem.LocalStorage;

        /// <summary>
        /// Gets or creates folder from absolute path
        /// </summary>
        /// <param name="path">Absolute path of the folder</param>
        /// <returns>Task with the folder</returns>
        public static async Task<IFolder> GetFolderFromAbsolutePathAsync(string path, bool createIfNotExists = false)
        {
            try
            {
                var folder = FileSystem.GetFolderFromPath(path);
                // A null result is turned into the same exception a missing folder raises, so both
                // cases reach the single create-or-rethrow branch below.
                if (folder != null)
                    return folder;
                //throw an exception if folder doesn't exists
                throw new DirectoryNotFoundException("Folder not found");
            }
            catch (DirectoryNotFoundException)
            {
                if (createIfNotExists)
                {
                    // Recurses up the path until an existing ancestor is found, then creates each
                    // missing level on the way back down. The assignment inside the argument just
                    // passes true.
                    var parent = await GetFolderFromAbsolutePathAsync(Path.GetDirectoryName(path), createIfNotExists = true);
                    // FailIfExists is used because this branch runs only after the lookup reported
                    // the folder as missing.
                    return await CreateFolderAsync(parent, path, CreationCollisionOption.FailIfExists);
                }
                throw;
            }
        }

        /// <summary>
        /// Gets or creates folder from relative path
        /// </summary>
        /// <param name="parent">Parent folder</param>
        /// <param name="folderName">Name of the folder to look for</param>
        /// <returns>Task with the folder</returns>
        public static async Task<IFolder> GetFolderAsync(IFolder parent, string folderName, bool createIfNotExists = false)
        {
            try
            {
                var folder = parent.GetFolder(folderName);
                if (folder != null)
                    return folder;
                //throw an exception if folder doesn't exists
                throw new DirectoryNotFoundException("Folder not found");
            }
            catch (DirectoryNotFoundException)
            {
                if (createIfNotExists)
                    return await CreateFolderAsync(parent, folderName, CreationCollisionOption.FailIfExists);
                throw;
            }
        }

        /// <summary>
        /// Gets file under the LocalStorage/relative/path
        /// </summary>
        /// <param name="path">path releative to the Local Storage</param>
        /// <returns>Task with the file</returns>
        public static async Task<IFile> GetFileAsync(string path, bool createIfNotExists = false)
        {
            // Only FileNotFoundException is caught; a missing directory in the path surfaces as
            // whatever the plugin throws for it.
            try
            {
                return RootDirectory.GetFile(path);
            }
            catch (FileNotFoundException)
            {
                if (createIfNotExists)
                    return await CreateFileAsync(path);
                throw;
            }
        }
        /// <summary>
        /// Creates a relative folder
        /// </summary>
        /// <param name="parent">Parent folder</param>
        /// <param name="folderName">Name of the folder</param>
        /// <param name="option">Collision option. Default collision option is set to OpenIfExists</param>
        /// <returns>Task with the folder</returns>
        public static Task<IFolder> CreateFolderAsync(IFolder parent, string folderName, CreationCollisionOption option = CreationCollisionOption.OpenIfExists) =>
            Task.FromResult(parent.CreateFolder(folderName, option));

        /// <summary>
        /// Creates a relative file. Automatically creates a folders mentioned in the path if they don't exist.
        /// </summary>
        /// <param name="path">Path of the file</param>
        /// <returns>Task with the file</returns>
        public static Task<IFile> CreateFileAsync(string path)
        {
            var directory = Path.GetDirectoryName(path);
            var fileName = Path.GetFileName(path);
            IFolder parent;
            // A bare file name such as "temp.txt" has an empty directory part, so the file goes
            // straight into the root instead of creating a folder named "".
            if (string.IsNullOrEmpty(directory))
                parent = RootDirectory;
            else
                parent = RootDirectory.CreateFolder(directory, CreationCollisionOption.OpenIfExists);
            // OpenIfExists keeps an existing file's contents, so a writable stream on it starts at
            // the old data rather than an empty file.
            return Task.FromResult(parent.CreateFileEx(fileName, CreationCollisionOption.OpenIfExists));
        }

        //Creates a directory
        internal static async Task<IFolder> CreateDirectoryAsync(string path)
        {
            string rootPath = Path.GetFileName(path);
            string rootRootPath = Path.GetDirectoryName(path);
            IFolder rootFolder;
            // Each pass either finds the parent or recursively creates it, after which the next
            // pass finds it. For "/a/b/c" with only "/a" present, "/a/b" is created before "c".
            while (true)
            {
                rootFolder = FileSystem.GetFolderFromPath(rootRootPath);
                if (rootFolder != null)
                    break;
                //If rootRootPath doesn't exist, create it
                await CreateDirectoryAsync(rootRootPath);
            }

            // The existence check avoids a create call when the folder is already there; the
            // folder is then re-read by full path so the returned object reflects the created
            // folder.
            if (!rootFolder.CheckFileOrFolderExists(rootPath))
                rootFolder.CreateFolder(rootPath, CreationCollisionOption.OpenIfExists);
            return FileSystem.GetFolderFromPath(path);
        }
        /// <summary>
        /// Create a file and its parent folders.
        /// </summary>
        /// <param name="path">Absolute path of the file</param>
        /// <returns>Task with the file</returns>
        public static async Task<IFile> CreateFileWithAbsolutePathAsync(string path)
        {
            var dirName = Path.GetDirectoryName(path);
            var fileName = Path.GetFileName(path);
            //Creates a local folder
            var localFolder = await CreateDirectoryAsync(dirName);
            return localFolder.CreateFileEx(fileName, CreationCollisionOption.OpenIfExists);
        }

        /// <summary>
        /// Gets or creates writable file stream.
        /// </summary>
        /// <param name="path">Absolute path of the file.</param>
        /// <returns>Task with the stream</returns>
        public static async Task<Stream> GetWritableStreamWithAbsolutePathAsync(string path)
            => (await CreateFileWithAbsolutePathAsync(path)).Open(FileAccess.ReadWrite);

        /// <summary>
        /// Gets or creates writable file stream.
        /// </summary>
        /// <param name="path">Relative path of the file.</param>
        /// <returns>Task with the stream</returns>
        public static async Task<Stream> GetWritableStreamAsync(string path)
            => (await CreateFileAsync(path)).Open(FileAccess.ReadWrite);

        /// <summary>
        /// Gets readable file stream.
        /// </summary>
        /// <param name="path">Relative path of a file in the app space.</param>
        /// <returns>Task with the stream</returns>
        public static async Task<Stream> GetReadableStreamAsync(string path)
            => (await GetFileAsync(path)).Open(FileAccess.Read);

        /// <summary>
        /// Deletes file
        /// </summary>
        /// <param name="path">Path to the file</param>
        public static async Task DeleteFileAsync(string path)
        {
            try
            {
                var file = await GetFileAsync(path);
                // A missing file is treated as already deleted, so callers can delete
                // unconditionally.
                file.Delete();
            }
            catch (FileNotFoundException) { }
        }

        /// <summary>
        /// Deletes the directory
        /// </summary>
        /// <param name="path">Path to the folder(relative to the Local Storage)</param>
        public static Task DeleteDirectoryAsync(string path)
        {
            try
            {
                var folder = RootDirectory.GetFolder(path);
                folder.DeleteRecursively();
            }
            catch (DirectoryNotFoundException)
            {
                //if the folder doesn't exist, ignore it
            }
            // The deletion above runs synchronously; the returned task only keeps the asynchronous
            // signature.
            return Task.Run(() => { });
        }

        /// <summary>
        /// Deletes files and folders in a directory.
        /// </summary>
        /// <param name="parent">The folder</param>
        /// <param name="ignoreList">List of file and folders in the directory which hsould be ignored</param>
        public static void DeleteFilesAndFoldersInDirectoryAsync(IFolder parent, IReadOnlyList<string> ignoreList)
        {
            // Both lists are read before any deletion, so the loops work on a fixed snapshot of
            // the contents.
            var folders = parent.GetFolders();
            var files = parent.GetFiles();
            //if ignore list is not provided, delete all files and folders
            if (ignoreList == null || !ignoreList.Any())
            {
                foreach (var folder in folders)
                    folder.DeleteRecursively();
                foreach (var file in files)
                    file.Delete();
            }
            //if the name of the folder or file matches with the ignore list, ignore deletion
            else
            {
                // Names are compared exactly and case-sensitively against the ignore list; only
                // direct children are matched, so a listed name inside a subfolder does not
                // protect it.
                foreach (var folder in folders)
                    if (!ignoreList.Contains(folder.Name))
                        folder.DeleteRecursively();
                foreach (var file in files)
                    if (!ignoreList.Contains(file.Name))
                        file.Delete();
            }
        }

        /// <summary>
        /// Gets or creates a file
        /// </summary>
        /// <param name="path">Relative path of a file in the app space.</param>
        /// <param name="createIfNotExists">Creates a file if it doesn't exists</param>
        /// <returns>Task with the full path of the file</returns>
        public static async Task<string> GetFilePathAsync(string path, bool createIfNotExists = false) => (await GetFileAsync(path, createIfNotExists)).FullPath;

        /// <summary>
        /// Copies the file from source path to the dest path asynchronously
        /// </summary>
        /// <param name="sourcePath">Current path of the file</param>
        /// <param name="destPath">Destination path of the file</param>
        public static async Task<bool> CopyFileAsync(string sourcePath, string destPath)
        {
            bool result = true;
            try
            {
                // The destination is opened only after the source opened successfully, so a
                // missing source never creates an empty destination file.
                using (Stream source = await GetReadableStreamAsync(sourcePath))
                using (Stream dest = await GetWritableStreamAsync(destPath))
                {
                    // The copy itself is synchronous; only the flush is awaited.
                    dest.SetLength(0);
                    source.CopyTo(dest);
                    await dest.FlushAsync();
                }
            }
            catch (FileNotFoundException)
            {
                // Only a missing source yields false; other I/O failures still propagate to the
                // caller.
                result = false;
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Gets IFile from path(absolute)
        /// </summary>
        /// <param name="path">Path of the IFile</param>
        public static Task<IFile> GetFileFromPathAsync(string path)
        {

            try
            {
                // A missing file returns a completed task holding null instead of throwing.
                return Task.FromResult(FileSystem.GetFileFromPath(path));
            }
            catch (FileNotFoundException)
            {
                return Task<IFile>.FromResult(default(IFile));
            }
        }

        /// <summary>
        /// Checks if a file exists at the sepcfied folder relative to the main directory. Eg. Item/temp/temp.txt
        /// </summary>
        /// <param name="path">Relative path to the file</param>
        /// <returns></returns>
        public static bool CheckFileExists(string path)
        {
            // The relative path is joined with "/" to the root's full path, e.g. root "/data" and
            // "Item/temp/temp.txt" gives "/data/Item/temp/temp.txt".
            return RootDirectory.CheckFileExists(RootDirectory.FullPath + "/" + path);
        }

    }
}
