using System;
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    /// <summary>
    /// It provides with functions to export Vmessage files to external storage.<br></br>
    /// If you already using Vmessage, dispose it.
    /// </summary>
    public interface IVMessageExport : IDisposable
    {
        /// <summary>
        /// Export Vmessage files to external storage.
        /// </summary>
        Task<int> ExportMessageAsync();

        /// <summary>
        /// Notify a export request to be cancelled.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Cancel processing.
        /// </summary>
        void NotifyStartCancel(string value = null);
    }
}
