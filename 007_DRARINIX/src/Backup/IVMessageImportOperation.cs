/*
 * Contract for restoring a backup. It imports settings and messages from a list of paths through
 * an IVMessageFileManager, honoring a cancellation token and reporting progress, and it can run an
 * initial sync for IMAP accounts. It also exposes counts, an account to notify, and message ids.
 */
using BelriVo.Core;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Notification;
using DRARINIX.Account;
using DRARINIX.Common.Protocol.Imap4;
using Plugin.NetStandardStorage;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    /// <summary>
    /// Message restore service.
    /// </summary>
    public interface IVMessageImportOperation
    {
        /// <summary>
        /// Total of Vmessage files.
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// Count of imported Vmessage.
        /// </summary>
        int SuccessCount { get; }

        /// <summary>
        /// Account exposed for notification once an import has run.
        /// </summary>
        IAccount NotifyAccount { get; }

        /// <summary>
        /// Ids of messages collected by the import.
        /// </summary>
        IList<long> MessageIds { get; }

        /// <summary>
        /// Both import methods take the same file manager, path list, token and progress sink, and
        /// return an int status.
        /// </summary>
        Task<int> ImportSettingAsync(IVMessageFileManager fileManager, IList<string> pathList, CancellationToken token, IProgressNotification progressNotification);
        Task<int> ImportMessageAsync(IVMessageFileManager fileManager, IList<string> pathList, CancellationToken token, IProgressNotification progressNotification);

        Task<int> DoInitialSyncForImapAccountsAsync();
    }
}
