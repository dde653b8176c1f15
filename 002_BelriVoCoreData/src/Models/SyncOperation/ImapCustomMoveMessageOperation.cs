/*
 * Turns a move of messages into queued sync operations for one account. When the destination is a
 * Sent folder, MoveMessage sends messages that sit in a Drafts folder to delete and add requests,
 * and every other original message goes to a move request. Each request helper groups messages by
 * folder and builds one operation per folder it finds. It then serializes that operation through
 * AddSyncOperation and passes the result to SyncOperationUtil.
 */
using BelriVo.Core.Data.Tasks;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models.Objects;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class ImapCustomMoveMessageOperation : ICustomMoveOperation
    {
        /// <summary>
        /// Example: messages 10 (Uid 5) and 11 (Uid -1) in Drafts and message 12 in Inbox are moved
        /// to Sent. This gives a delete for 10 only, an add for the moved copies of 10 and 11, and
        /// a move for 12 from Inbox. For a destination that is not Sent, all three become moves.
        /// </summary>
        public void MoveMessage(RealmWrapper realm, int accountId, IList<MessageData> originalMessages, IList<MessageData> movedMessages, FolderData dstFolder)
        {
            IEnumerable<long> localDraftMessageIds;

            var draftType = FolderTypeExtensionToMoveMessageTask.ToInt(FolderTypeToMoveMessageTask.Drafts);
            // The folder list is materialized before the Select, so the Contains checks below run
            // in memory rather than as Realm queries.
            var draftFolderIds = realm.All<FolderObject>()
                .Where(arg => arg.AccountId == accountId && arg.FolderType == draftType).ToList()
                .Select(arg => arg.FolderId);
            if (dstFolder.FolderType == FolderTypeExtensionToMoveMessageTask.ToInt(FolderTypeToMoveMessageTask.Sent))
            {
                // move from Drafts to Sent requires DELETE + APPEND
                var deleteBaseMessages = originalMessages.Where(arg => draftFolderIds.Contains(arg.FolderId)).ToList();

                localDraftMessageIds = deleteBaseMessages.Select(arg => arg.MessageId);

                // Drafts with Uid -1 get no delete request, but their ids stay in
                // localDraftMessageIds, so they are still added and not moved.
                var deleteMessages = deleteBaseMessages.Where(arg => arg.Uid != -1);
                AddDeleteRequest(realm, accountId, deleteMessages.ToList());

                var addMessages = movedMessages.Where(arg => localDraftMessageIds.Contains(arg.MessageId));
                AddRequest(realm, accountId, addMessages.ToList());
            }
            else
            {
                // Left empty so that the filter below passes every original message to the move
                // request.
                localDraftMessageIds = new long[0];
            }
            var moveMessages = originalMessages.Where(arg => !localDraftMessageIds.Contains(arg.MessageId));
            AddMoveRequest(realm, accountId, moveMessages.ToList(), dstFolder);
        }

        internal void AddDeleteRequest(RealmWrapper realm, int accountId, IList<MessageData> messages)
        {
            var folders = realm.All<FolderObject>().Where(arg => arg.AccountId == accountId);

            // Builds one DeleteMessageOperation per source folder, carrying the tags of that
            // folder's messages.
            foreach (var grouping in messages.GroupBy(arg => arg.FolderId))
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == grouping.Key);
                // Messages whose FolderId matches no folder of this account are skipped without an
                // error.
                if (folder != null)
                {
                    var sync = new DeleteMessageOperation(accountId, grouping.Select(arg => arg.ToMessageTag())
                                                          .ToArray(),
                                                          folder.ToFolderData().ToFolderTag());
                    AddSyncOperation(realm, accountId, sync);
                }
            }
        }

        internal void AddMoveRequest(RealmWrapper realm, int accountId, IList<MessageData> messages, FolderData dstFolder)
        {
            var folders = realm.All<FolderObject>().Where(arg => arg.AccountId == accountId);

            foreach (var grouping in messages.GroupBy(arg => arg.FolderId))
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == grouping.Key);
                if (folder != null)
                {
                    var sync = new MoveMessageOperation(accountId, grouping.Select(arg => arg.ToMessageTag()).ToArray(),
                                                        folder.ToFolderData().ToFolderTag(), dstFolder.ToFolderTag());
                    AddSyncOperation(realm, accountId, sync);
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can replace how add requests are built; the grouping and skipping
        /// are the same as in AddDeleteRequest.
        /// </summary>
        internal virtual void AddRequest(RealmWrapper realm, int accountId, IList<MessageData> messages)
        {
            var folders = realm.All<FolderObject>().Where(arg => arg.AccountId == accountId);

            foreach (var grouping in messages.GroupBy(arg => arg.FolderId))
            {
                var folder = folders.FirstOrDefault(arg => arg.FolderId == grouping.Key);
                if (folder != null)
                {
                    var sync = new AddMessageOperation(accountId, grouping.Select(arg => arg.ToMessageTag()).ToArray(),
                                                        folder.ToFolderData().ToFolderTag());
                    AddSyncOperation(realm, accountId, sync);
                }
            }
        }

        /// <summary>
        /// Rebuilds the operation as a SyncOperationSerializer from its Type, Tags and Args, and
        /// stores the resulting string under the account id; the operation's Id is not part of that
        /// string.
        /// </summary>
        private static void AddSyncOperation(RealmWrapper realm, int accountId, ISyncOperation operation)
        {
            var serializer = new SyncOperationSerializer(operation.Type, operation.Tags, operation.Args);
            SyncOperationUtil.AddSyncOperation(realm, accountId, serializer.Serialize());
        }
    }
}
