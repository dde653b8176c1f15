// Stand-in for Plugin.NetStandardStorage (the platform file system, folders and files): not the real
// library; plain System.IO on the real file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace Plugin.NetStandardStorage
{
    internal class FileSystem : IFileSystem
    {
        // The app's local storage is its FilesDir: the data folder ($DRARINIX_DATA, else ~/.drarinix), as the
        // Android stand-in has it.
        public IFolder LocalStorage { get; } = new StorageFolder(FilesDir());

        private static string FilesDir()
        {
            var root = Environment.GetEnvironmentVariable("DRARINIX_DATA");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".drarinix");
            Directory.CreateDirectory(root);
            return root;
        }

        public IFolder GetFolderFromPath(string path) => Directory.Exists(path) ? new StorageFolder(path) : null;

        public IFile GetFileFromPath(string path) => File.Exists(path) ? new StorageFile(path) : null;

        // "name (2).ext", "name (3).ext", ... until a free one is found.
        internal static string UniquePath(string path)
        {
            var dir = Path.GetDirectoryName(path);
            var stem = Path.GetFileNameWithoutExtension(path);
            var ext = Path.GetExtension(path);
            var candidate = path;
            for (var i = 2; File.Exists(candidate) || Directory.Exists(candidate); i++)
                candidate = Path.Combine(dir, $"{stem} ({i}){ext}");
            return candidate;
        }
    }

    internal class StorageFolder : IFolder
    {
        public StorageFolder(string path)
        {
            FullPath = Path.GetFullPath(path);
        }

        public string Name => Path.GetFileName(Path.TrimEndingDirectorySeparator(FullPath));

        public string FullPath { get; }

        public IFolder GetFolder(string name)
        {
            var path = Path.Combine(FullPath, name);
            if (!Directory.Exists(path))
                throw new DirectoryNotFoundException($"Folder not found: {path}");
            return new StorageFolder(path);
        }

        public IFile GetFile(string name)
        {
            var path = Path.Combine(FullPath, name);
            if (!File.Exists(path))
                throw new FileNotFoundException($"File not found: {path}", path);
            return new StorageFile(path);
        }

        public IList<IFolder> GetFolders() =>
            Directory.GetDirectories(FullPath).Select(p => (IFolder)new StorageFolder(p)).ToList();

        public IList<IFile> GetFiles() =>
            Directory.GetFiles(FullPath).Select(p => (IFile)new StorageFile(p)).ToList();

        public IFolder CreateFolder(string name, CreationCollisionOption option)
        {
            var path = Path.Combine(FullPath, name);
            if (Directory.Exists(path))
            {
                switch (option)
                {
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException($"Folder already exists: {path}");
                    case CreationCollisionOption.ReplaceExisting:
                        Directory.Delete(path, true);
                        break;
                    case CreationCollisionOption.GenerateUniqueName:
                        path = FileSystem.UniquePath(path);
                        break;
                }
            }
            Directory.CreateDirectory(path);
            return new StorageFolder(path);
        }

        public IFile CreateFile(string name, CreationCollisionOption option)
        {
            var path = Path.Combine(FullPath, name);
            if (File.Exists(path))
            {
                switch (option)
                {
                    case CreationCollisionOption.OpenIfExists:
                        return new StorageFile(path);
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException($"File already exists: {path}");
                    case CreationCollisionOption.GenerateUniqueName:
                        path = FileSystem.UniquePath(path);
                        break;
                }
            }
            File.WriteAllBytes(path, Array.Empty<byte>());
            return new StorageFile(path);
        }

        public bool CheckFileOrFolderExists(string name)
        {
            var path = Path.Combine(FullPath, name);
            return File.Exists(path) || Directory.Exists(path);
        }

        public bool CheckFileExists(string path) => File.Exists(Path.Combine(FullPath, path));

        public void DeleteRecursively() => Directory.Delete(FullPath, true);
    }

    internal class StorageFile : IFile
    {
        public StorageFile(string path)
        {
            FullPath = Path.GetFullPath(path);
        }

        public string Name => Path.GetFileName(FullPath);

        public string FullPath { get; private set; }

        public Stream Open(FileAccess access) =>
            new FileStream(FullPath, access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate, access,
                access == FileAccess.Read ? FileShare.ReadWrite : FileShare.Read);

        public void Delete()
        {
            if (!File.Exists(FullPath))
                throw new FileNotFoundException($"File not found: {FullPath}", FullPath);
            File.Delete(FullPath);
        }

        public void Move(string newPath, NameCollisionOption option)
        {
            newPath = Path.GetFullPath(newPath);
            if (newPath == FullPath)
                return;
            if (option == NameCollisionOption.GenerateUniqueName)
                newPath = FileSystem.UniquePath(newPath);
            File.Move(FullPath, newPath, option == NameCollisionOption.ReplaceExisting);
            FullPath = newPath;
        }
    }
}
