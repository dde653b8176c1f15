/*
 * Deletes the operation's messages from one IMAP folder and records every affected message id in
 * the sync operation. The folder is opened read-write, the UIDs are sorted ascending and deleted,
 * and each message id is mapped to -1. The folder is closed in a finally block.
 */
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
	public class ImapDeleteMessageOperation: DeleteMessageOperation, ImapSyncOperation
	{
		public IBelriVoImapFactory Factory { get; set; }

		public ImapDeleteMessageOperation(int accountId, MessageTag[] msgs, FolderTag folder) : base(accountId, msgs, folder)
		{
		}

		public ImapDeleteMessageOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, msgs, args)
		{
		}

		public async Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
		{
			var folder = client.GetFolder(this.FolderName);
			folder.Open(BelriVoFolderAccess.ReadWrite, cancellationToken);
			try {
				var longUids = GetUintUids();
				var Uids = longUids.Select(arg => arg.Uid).OrderBy(arg => arg).ToList();
				folder.DeleteMessage(Uids, cancellationToken);
				var uidMap = CreateUidMap(longUids);
				await service.UpdateSyncOperationAsync(account, this.Id, uidMap);
			}
			finally {
				folder.Close(true, cancellationToken);
			}
			return true;
		}

		public Dictionary<long, long> CreateUidMap(IList<LongUidData> list)
		{
			// ToLookup groups entries by MessageId, so a repeated id gives a single key and
			// ToDictionary does not throw. Every value is -1. For example, (7, uid 10), (7, uid
			// 11) and (8, uid 12) give {7: -1, 8: -1}.
			var result = list.ToLookup(arg => arg.MessageId).ToDictionary(arg => arg.Key, arg => (long)-1);
			return result;
		}
	}
}
