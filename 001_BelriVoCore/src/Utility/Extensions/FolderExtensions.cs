using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace BelriVo.Core.Utility.Extensions
{
    /// <summary>
    /// File helpers on a storage folder.
    /// </summary>
    public static class FolderExtensions
    {
        /// <summary>
        /// Creates the named file in the folder; the option says what happens when it already exists.
        /// </summary>
        public static IFile CreateFileEx(this IFolder folder, string fileName, CreationCollisionOption option)
        {
            return folder.CreateFile(fileName, option);
        }
    }
}
