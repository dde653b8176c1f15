using System;
using System.Threading.Tasks;
using System.Threading;
using Plugin.NetStandardStorage;
using BelriVo.Core;
using BelriVo.Core.Data;

namespace DRARINIX.Backup
{
    /// <summary>
    /// The steps of one export run. CleanUp, CleanUpAll and the Notify methods are for finishing or
    /// ending a run.
    /// </summary>
    public interface IVMessageExportTemplate : IDisposable
    {
        /// <summary>
        /// Try to lock actions to prevent duplicate execution.
        /// An action run on UI Thread if succeed in locking.
        /// </summary>
        bool TryLock(Action action);

        /// <summary>
        /// Post export processing.
        /// </summary>
        void NotifyStartCancel(string value = null);

        void NotifyInvalidPath();

        void NotifyCancel();

        void NotifyComplete();

        void NotifyError(Exception e);

        void NotifyError(CheckVMessageSizeResult error);

        /// <summary>
        /// Checks free space before anything is written.
        /// </summary>
        Task<CheckVMessageSizeResult> CheckVMessageSizeAsync();

        Task<bool> ValidatePathAsync();

        Task CleanUpAsync();

        Task CleanUpAllAsync();

        Task<int> ExportMessageAsync();

        /// <summary>
        /// CreateZipAsync must finish before CheckZipSizeAsync and MoveFileAsync.
        /// </summary>
        Task<int> CreateZipAsync();

        Task<int> CheckZipSizeAsync();

        void Cancel();

        Task<int> MoveFileAsync();
    }
}
