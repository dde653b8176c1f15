// Stand-in for Plugin.NetStandardStorage (IFileSystem): not the real library; the entry to the device's file system.
namespace Plugin.NetStandardStorage.Abstractions.Interfaces
{
    public interface IFileSystem
    {
        /// <summary>The app's own storage folder.</summary>
        IFolder LocalStorage { get; }

        /// <summary>The folder at an absolute path, or null when there is none.</summary>
        IFolder GetFolderFromPath(string path);

        /// <summary>The file at an absolute path, or null when there is none.</summary>
        IFile GetFileFromPath(string path);
    }
}
