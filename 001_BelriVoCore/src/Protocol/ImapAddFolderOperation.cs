/*
 * Creates a folder on the IMAP server and then stores the server's UIDVALIDITY on the matching
 * local folder record. ExecuteAsync runs its work on a thread-pool task. It creates the folder
 * through the client, finds the account's stored folder with the same name, and, if one exists,
 * builds and saves an update that sets its UidValidity. It returns true whenever no exception is
 * thrown, even when no local folder matched.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.Protocol
{
    public class ImapAddFolderOperation: AddFolderOperation, ImapSyncOperation
    {
        public IBelriVoImapFactory Factory { get; set; }

        public ImapAddFolderOperation(int accountId, string folderName):
        base(accountId, folderName){ }

        public ImapAddFolderOperation(int accountId, long id, MessageTag[] msgs, string[] args):
        base(accountId, id, msgs, args){}

        public Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(async () =>
            {
                var mailFolder = client.CreateFolder(FolderName);
                // Names are compared with exact, case-sensitive string equality, and the first
                // match in the stored list wins.
                var folder = (await store.GetFolderListAsync(account))
                .FirstOrDefault(f => f.FolderName == FolderName);

                if (folder != null)
                {
                    var folderUpdater =
                    (await store.GetFolderUpdateContainerBuilderAsync(folder.FolderId)) as FolderUpdateContainerBuilder;

                    folderUpdater.UidValidity(mailFolder.UidValidity);
                    await store.UpdateFolderAsync(new[] { folderUpdater.Build() });
                }

                return true;
            });
        }
    }
}
