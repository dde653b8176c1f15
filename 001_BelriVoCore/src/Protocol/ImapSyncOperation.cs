/*
 * Sync operation run against an open IMAP client with the data store and SyncOperationService; it
 * returns a bool result asynchronously. Its factory is set from outside.
 */
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.Protocol {
	public interface ImapSyncOperation : ISyncOperation {
		IBelriVoImapFactory Factory { get; set; }
		Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken));
	}
}
