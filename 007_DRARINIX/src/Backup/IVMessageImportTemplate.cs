using System;
using System.Threading.Tasks;
using System.Threading;
using Plugin.NetStandardStorage;
using BelriVo.Core;
using Plugin.NetStandardStorage.Abstractions.CommonEnums;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using BelriVo.Core.Data;

namespace DRARINIX.Backup
{
    /// <summary>
    /// The steps of one import run. The account must exist before messages are imported.
    /// </summary>
    public interface IVMessageImportTemplate : IDisposable
    {
        /// <summary>
        /// Try to lock actions to prevent duplicate execution.
        /// An action run on UI Thread if succeed in locking.
        /// </summary>
        bool TryLock(Action action);

        /// <summary>
        /// Post import processing.
        /// </summary>
        void NotifyStartCancel(string value = null);

        void NotifyInvalidPath();

        /// <summary>
        /// Sent when no account can receive the restored messages.
        /// </summary>
        void NotifyNotExistsAccount();

        void NotifyCancel();

        void NotifyComplete();

        void NotifyError(Exception e);

        void NotifyError(CheckVMessageSizeResult error);

        Task<CheckVMessageSizeResult> CheckVMessageSizeAsync();

        Task<bool> ValidatePathAsync();

        Task<bool> ExistsAccountAsync();

        Task CleanUpAllAsync();

        Task<int> ImportSetting();

        Task<int> ImportMessage();

        Task<int> DoInitialSync();

        /// <summary>
        /// Unpacks the backup before the setting and message import steps.
        /// </summary>
        Task<int> UnZipAsync();

        void Cancel();
    }
}
