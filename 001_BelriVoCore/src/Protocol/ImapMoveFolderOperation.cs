/*
 * Renames a folder on the IMAP server from the source name to the destination name. It changes no
 * store data and records no UID map.
 */
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using Reactive.Bindings;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
	public class ImapMoveFolderOperation: MoveFolderOperation, ImapSyncOperation
	{
		public IBelriVoImapFactory Factory { get; set; }


		public ImapMoveFolderOperation(int accountId, MessageTag[] msgs, FolderTag srcFolder, FolderTag dstFolder) : base(accountId, msgs, srcFolder, dstFolder)
		{
		}

		public ImapMoveFolderOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, msgs, args)
		{
		}


		public Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
		{
			// Rename is called without await, so it runs inside Task.Run to fit the async
			// signature. The task yields true once Rename returns, and an exception from Rename
			// faults the task.
			return Task.Run(() => {
				client.GetFolder(this.SrcFolderName).Rename(this.DstFolderName, cancellationToken);
				return true;
			});
		}
	}
}
