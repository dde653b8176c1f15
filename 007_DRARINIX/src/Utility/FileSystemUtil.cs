using BelriVo.Core.Data;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace DRARINIX.Utility
{
    public static class FileSystemUtil
    {
        /// <summary>
        /// The same file system the core's local storage works on.
        /// </summary>
        public static IFileSystem GetFileSystem()
        {
            return LocalStorage.FileSystem;
        }
    }
}
