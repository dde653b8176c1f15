using System.Threading.Tasks;
using BelriVo.Core.Data;

namespace DRARINIX.InAppBackup
{
    public static class InAppBackupUtil
    {
        /// <summary>
        /// Removes what an earlier backup or restore left in the working directory.
        /// </summary>
        public static async Task CleanUpDirectoryAsync()
        {
            await LocalStorage.DeleteDirectoryAsync(InAppBackupConstants.WorkingDirectory);
            await LocalStorage.CreateFolderAsync(LocalStorage.RootDirectory, InAppBackupConstants.WorkingDirectory);
        }
    }
}
