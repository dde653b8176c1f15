/*
 * A pluggable step that fetches message parts for a folder. It receives the IMAP service, the
 * notification sink, an open client, the data store, the account, the remote and local folders,
 * the remote summaries and the local UID data, and it returns a Task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IFetchBodyStructureStrategy {
		Task FetchPartAsync(IImapServiceInternal service, IProtocolNotification notification, SessionType type, IBelriVoImapClient client, CommonDataStore dataStore, IAccount account, IBelriVoMailFolder imapFolder, IFolder folder, IList<IBelriVoMessageSummary> remoteMessages, IEnumerable<IUidData> messages, TriggerType trigger, CancellationToken cancellationToken = default(CancellationToken));
	}
}
