/*
 * Message operations of the wrapper. Each write calls the base store with remote sync off. When
 * syncRemote is true and the account matches _account, the affected messages are grouped by
 * FolderId and each group's folder is looked up in the account's folder list. The wrapper then
 * records one sync operation per group, or per flag value for flag updates, and schedules
 * client-to-server. Groups whose folder is not found are dropped. The Rx methods gather the
 * emitted messages and record their operations in Finally, blocking through TaskUtil.Wait. Moves
 * instead hand a custom move operation to the base store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.DataStore.Imap4Store
{
    public partial class Imap4DataStore
    {
        public override IObservable<IMessage> AddMessageRx(IAccount account, IList<IMessage> originalMessages, bool syncRemote = false)
        {
            // Filled as the base stream emits, and read only once the stream has finished in
            // Finally.
            var result = new List<IMessage>();
            return BaseStore.AddMessageRx(account, originalMessages, false)
                            .Do(result.Add)
                            .Finally(() =>
                             {
                                // Nothing is recorded when sync is off, when no message was
                                // emitted, or when the account argument is not the account this
                                // store was built for.
                                if (!syncRemote || result.Count <= 0 || _account.AccountId != account.AccountId)
                                {
                                    return;
                                }
                                // Blocks the Finally callback until the operations are stored, so
                                // the scheduling on the next line always comes after them.
                                TaskUtil.Wait(() => AddRequest(account, result));
                                RequestClientToServer(account);
                             });
        }

        /// <summary>
        /// For messages in folders 3, 3 and 7, this records two AddMessageOperations: one with two
        /// tags for folder 3 and one with a single tag for folder 7. If folder 7 is missing from
        /// the account's list, only the first is recorded.
        /// </summary>
        internal virtual async Task AddRequest(IAccount account, IEnumerable<IMessage> messages)
        {
            var folders = await BaseStore.GetFolderListAsync(account);
            var folderMessages = messages.GroupBy(arg => arg.FolderId);
            foreach (var folderMessage in folderMessages)
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == folderMessage.Key);
                if (folder != null)
                {
                    var operation = new AddMessageOperation(account.AccountId,
                                                            folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                            folder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, operation);
                }
            }
        }

        public override IObservable<IMessage> UpdateMessageFlagsRx(IList<IFlagsContainer> flagsContainers, bool syncRemote = false)
        {
            var result = BaseStore.UpdateMessageFlagsRx(flagsContainers, false);
            if (syncRemote)
            {
                // Updated messages are collected as they pass through the returned stream, and the
                // flag operations are recorded in Finally, after the stream completes or fails.
                var messages = new List<IMessage>();
                result = result.Do(arg =>
                                {
                                    // Filters on each emitted message's own AccountId, so messages
                                    // of other accounts pass through the stream but produce no
                                    // operation.
                                    if (arg.AccountId == _account.AccountId)
                                    {
                                        messages.Add(arg);
                                    }
                                })
                               .Finally(() => TaskUtil.Wait(() => AddUpdateFlagsRequest(_account, messages)));
            }

            return result;
        }

        /// <summary>
        /// Pushes the full current Flagged and Seen state of every message rather than only the
        /// changed flags. For example, message A is flagged and read, and message B is unflagged,
        /// unread and replied. One folder holding both yields Flagged true [A], Flagged false [B],
        /// Seen true [A], Seen false [B] and Answered true [B]. Answered is only ever set here,
        /// never cleared.
        /// </summary>
        internal virtual async Task AddUpdateFlagsRequest(IAccount account, IList<IMessage> allMessages)
        {
            // An empty list returns before the folder lookup and before scheduling, so the flag
            // path then requests no client-to-server pass at all.
            if (!allMessages.Any())
            {
                return;
            }
            var folders = await this.BaseStore.GetFolderListAsync(account);
            // Keeps only folders that hold at least one listed message; messages whose folder is
            // absent from the list are silently dropped.
            IEnumerable<IFolder> targetFolders = folders.Where(arg => allMessages.Any(msg => msg.FolderId == arg.FolderId));
            foreach (var folder in targetFolders)
            {
                var messagesInFolder = allMessages.Where(arg => arg.FolderId == folder.FolderId).ToList();

                var flaggedMessages = messagesInFolder.Where(arg => arg.Flag).ToList();
                await this.AddFlagOperationAsync(account, folder, flaggedMessages, Flags.Flagged, true);

                var unflaggedMessages = messagesInFolder.Where(arg => !arg.Flag).ToList();
                await this.AddFlagOperationAsync(account, folder, unflaggedMessages, Flags.Flagged, false);

                var readedMessages = messagesInFolder.Where(arg => arg.Read).ToList();
                await this.AddFlagOperationAsync(account, folder, readedMessages, Flags.Seen, true);

                var unreadedMessages = messagesInFolder.Where(arg => !arg.Read).ToList();
                await this.AddFlagOperationAsync(account, folder, unreadedMessages, Flags.Seen, false);

                var repliedMessages = messagesInFolder.Where(arg => arg.Status == MessageStatus.REPLY).ToList();
                await this.AddFlagOperationAsync(account, folder, repliedMessages, Flags.Answered, true);
            }
            RequestClientToServer(account);
        }

        internal async Task AddFlagOperationAsync(IAccount account, IFolder folder, IList<IMessage> messages, Flags flags, bool value)
        {
            // Skipping empty lists means a folder whose messages are all flagged gets no
            // Flagged-false operation, and likewise for the other flag groups.
            if (!messages.Any())
            {
                return;
            }
            var messageTags = messages.Select(arg => arg.ToMessageTag()).ToArray();
            var folderTag = folder.ToFolderTag();
            var operation = new SetFlagOperation(account.AccountId, messageTags, folderTag, flags, value);
            await _service.AddSyncOperationAsync(account, operation);
        }

        /// <summary>
        /// Records an update as a DeleteMessageOperation followed by an AddMessageOperation with
        /// the same tags and folder, in that order, for each folder group.
        /// </summary>
        internal virtual async Task AddUpdateRequest(IAccount account, IList<IMessage> messages)
        {
            var folders = await this.BaseStore.GetFolderListAsync(account);
            var folderMessages = messages.GroupBy(arg => arg.FolderId);
            foreach (var folderMessage in folderMessages)
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == folderMessage.Key);
                if (folder != null)
                {
                    var deleteOperation = new DeleteMessageOperation(account.AccountId,
                                                                     folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                                     folder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, deleteOperation);

                    var addOperation = new AddMessageOperation(account.AccountId,
                                                               folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                               folder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, addOperation);
                }
            }
        }

        public override async Task<IList<long>> DeleteMessagesAsync(IAccount account, IList<IMessage> messages, bool syncRemote = false)
        {
            // The local delete always runs, and its result is returned whether or not any sync
            // operation is recorded.
            var result = await BaseStore.DeleteMessagesAsync(account, messages, false);
            if (syncRemote && _account.AccountId == account.AccountId)
            {
                // Operations are built from the messages passed in, not from the ids the base
                // store reports as deleted.
                await this.AddDeleteRequest(account, messages);
                RequestClientToServer(account);
            }

            return result;
        }

        internal virtual async Task AddDeleteRequest(IAccount account, IEnumerable<IMessage> messages)
        {
            var folders = await BaseStore.GetFolderListAsync(account);
            var folderMessages = messages.GroupBy(arg => arg.FolderId);
            foreach (var folderMessage in folderMessages)
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == folderMessage.Key);
                if (folder != null)
                {
                    var operation = new DeleteMessageOperation(account.AccountId,
                                                               folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                               folder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, operation);
                }
            }
        }

        public override async Task<IList<IMessage>> MoveMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, 
                                                                     bool syncRemote = false, ClearUidFlag clearUidFlag = ClearUidFlag.NotClear, 
                                                                     IFilterConditionContainer container = null, ICustomMoveOperation operation = null)
        {
            // A caller-supplied operation always wins. Otherwise an ImapCustomMoveMessageOperation
            // is created only when syncing for this store's own account; in every other case op
            // stays null.
            var op = operation ?? (syncRemote && _account.AccountId == account.AccountId ? new ImapCustomMoveMessageOperation() : null); 
            // Unlike the other writes, syncRemote is forwarded to the base store here. UIDs are
            // kept when syncing and cleared otherwise, so syncRemote false gives
            // ClearUidFlag.Clear and, unless supplied, a null op.
            var result = await BaseStore.MoveMessageAsync(account, messages, dstFolder, syncRemote, syncRemote ? ClearUidFlag.NotClear : ClearUidFlag.Clear, container, op);
            // Scheduling depends only on the operation's type, so a caller-supplied
            // ImapCustomMoveMessageOperation also triggers it.
            if (op is ImapCustomMoveMessageOperation)
            {
                RequestClientToServer(account);
            }
            return result;
        }

        /// <summary>
        /// Records one MoveMessageOperation per source-folder group, from that group's folder to
        /// dstFolder.
        /// </summary>
        internal virtual async Task AddMoveRequest(IAccount account, IEnumerable<IMessage> messages, IFolder dstFolder)
        {
            var folders = await BaseStore.GetFolderListAsync(account);
            var folderMessages = messages.GroupBy(arg => arg.FolderId);
            foreach (var folderMessage in folderMessages)
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == folderMessage.Key);
                if (folder != null)
                {
                    var operation = new MoveMessageOperation(account.AccountId,
                                                             folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                             folder.ToFolderTag(),
                                                             dstFolder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, operation);
                }
            }
        }

        public override async Task<IList<IMessage>> CopyMessageAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder, CancellationToken token, bool syncRemote = false)
        {
            // Starting with an empty list means a failed base copy returns an empty list. A
            // failure while recording returns the copies already made, with scheduling skipped.
            IList<IMessage> copyMessages = new List<IMessage>();
            try
            {
                copyMessages = await BaseStore.CopyMessageAsync(account, messages, dstFolder, token, false);
                if (syncRemote && _account.AccountId == account.AccountId)
                {
                    await this.AddCopyRequest(account, copyMessages, dstFolder);
                    RequestClientToServer(account);
                }
            }
            catch(Exception ex)
            {
                // Every exception is logged and swallowed, including a cancellation raised through
                // the token, so callers never see it.
                Logging.Logging.Error(TAG, nameof(CopyMessageAsync), ex);
            }

            return copyMessages;
        }
        /// <summary>
        /// Groups the copies by their own FolderId and requires that folder to exist in the
        /// account's list, yet tags every AddMessageOperation with dstFolder.
        /// </summary>
        internal virtual async Task AddCopyRequest(IAccount account, IList<IMessage> messages, IFolder dstFolder)
        {
            var folders = await this.BaseStore.GetFolderListAsync(account);
            var folderMessages = messages.GroupBy(arg => arg.FolderId);
            foreach (var folderMessage in folderMessages)
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == folderMessage.Key);
                if (folder != null)
                {
                    var operation = new AddMessageOperation(account.AccountId,
                                                            folderMessage.Select(arg => arg.ToMessageTag()).ToArray(),
                                                            dstFolder.ToFolderTag());
                    await _service.AddSyncOperationAsync(account, operation);
                }
            }
        }

        public override async Task<IMessage> UpdateDraftMessageAsync(IAccount account, IMessageUpdateContainer originalMessage, bool syncRemote = false)
        {
            var message = await BaseStore.UpdateDraftMessageAsync(account, originalMessage, false);
            // A null result from the base store skips recording and scheduling, and the null is
            // returned.
            if (syncRemote && _account.AccountId == account.AccountId && message != null)
            {
                var result = new List<IMessage>() { message };
                await AddUpdateRequest(account, result);
                RequestClientToServer(account);
            }
            return message;
        }
    }
}
