// Stand-in for Plugin.NetStandardStorage (IFolder): not the real library; a folder on the real file system.
using System.Collections.Generic;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace Plugin.NetStandardStorage.Abstractions.Interfaces
{
    public interface IFolder
    {
        string Name { get; }

        string FullPath { get; }

        /// <summary>Throws DirectoryNotFoundException when the sub folder does not exist.</summary>
        IFolder GetFolder(string name);

        /// <summary>Throws FileNotFoundException when the file does not exist.</summary>
        IFile GetFile(string name);

        IList<IFolder> GetFolders();

        IList<IFile> GetFiles();

        IFolder CreateFolder(string name, CreationCollisionOption option);

        IFile CreateFile(string name, CreationCollisionOption option);

        bool CheckFileOrFolderExists(string name);

        bool CheckFileExists(string path);

        void DeleteRecursively();
    }
}
