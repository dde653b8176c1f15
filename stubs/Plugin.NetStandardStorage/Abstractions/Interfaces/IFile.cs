// Stand-in for Plugin.NetStandardStorage (IPlatformFile, IFile): not the real library; a file on the real file system.
using System.IO;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace Plugin.NetStandardStorage.Abstractions.Interfaces
{
    public interface IPlatformFile
    {
        string Name { get; }

        string FullPath { get; }
    }

    public interface IFile : IPlatformFile
    {
        /// <summary>Opens the file from its start without truncating it.</summary>
        Stream Open(FileAccess access);

        void Delete();

        void Move(string newPath, NameCollisionOption option);
    }
}
