/*
 * Deletes a folder on the IMAP server by name. ExecuteAsync runs on a thread-pool task, fetches
 * the folder through the client, deletes it and returns true if no exception is thrown. It does
 * not change the local store.
 */
using System.Threading;
using System.Threading.Tasks;

using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.Protocol
{
    public class ImapDeleteFolderOperation : DeleteFolderOperation, ImapSyncOperation
    {
        public IBelriVoImapFactory Factory { get; set; }

        public ImapDeleteFolderOperation(int accountId, string folderName) :
        base(accountId, folderName) { }

        public ImapDeleteFolderOperation(int accountId, long id, MessageTag[] msgs, string[] args) :
        base(accountId, id, msgs, args) { }

        public Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                var folder = client.GetFolder(FolderName);
                // The delete uses an empty token rather than ExecuteAsync's cancellationToken, so
                // this call is never cancelled.
                folder.Delete(default(CancellationToken));

                return true;
            });
        }
    }
}
