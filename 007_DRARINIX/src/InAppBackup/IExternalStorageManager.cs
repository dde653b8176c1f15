/*
 * Reports storage state, with a flag for the restore case. It copies a given stream into storage,
 * or storage contents into a given stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    public interface IExternalStorageManager
    {
        ExternalStorageState GetStorageState(bool isRestore = false);
        Task CreateFileAsync(Stream from);
        Task RestoreFileAsync(Stream to);
    }
}
