/*
 * Adds or removes one set of flags on the operation's messages in a single IMAP folder, choosing
 * by Value. The work runs in Task.Run. The folder is opened read-write and closed in a finally
 * block, and the task yields true once the flag change returns.
 */
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace BelriVo.Core.Protocol
{
	public class ImapSetFlagOperation: SetFlagOperation, ImapSyncOperation
	{
		public IBelriVoImapFactory Factory { get; set; }


		public ImapSetFlagOperation(int accountId, MessageTag[] msgs, FolderTag folder, Flags flags, bool value) : base(accountId, msgs, folder, flags, value)
		{
		}

		public ImapSetFlagOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, msgs, args)
		{
		}

		public Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.Run(() => {
				var folder = client.GetFolder(this.FolderName);
				folder.Open(BelriVoFolderAccess.ReadWrite, cancellationToken);
				try {
					// The UIDs are sorted ascending, and the same Flags value applies to every
					// message.
					var uids = GetUintUids().Select(arg => arg.Uid).OrderBy(arg => arg).ToList();
					if(this.Value) {
						folder.AddFlags(uids, this.Flags, cancellationToken);
					}
					else {
						folder.RemoveFlags(uids, this.Flags, cancellationToken);
					}
				}
				finally {
					folder.Close(true, cancellationToken);
				}
				return true;
			});
		}


	}
}
