using BelriVo.Core;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Notification;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace DRARINIX.Backup
{
    /// <summary>
    /// Provides a set of api to confirm a folder and export Vmessage files to external storage.
    /// </summary>
    public interface IVMessageExportOperation
    {
        /// <summary>
        /// Total of Vmessage files.
        /// </summary>
        int TargetTotalCount { get; }

        /// <summary>
        /// Total of files in folder. It include a image file and zipped file, etc.
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// Count of exported Vmessage or image file.
        /// </summary>
        int SuccessCount { get; }

        /// <summary>
        /// Exports messages.
        /// </summary>
        Task<int> ExportMessage(IVMessageFileManager fileManager, string path, CancellationToken token, IProgressNotification progressNotification);
    }
}
