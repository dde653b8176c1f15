/*
 * IMAP service operations that strategies such as IFetchBodyStructureStrategy can call back into.
 * They convert summaries into messages, update attachment data, download one attachment by index,
 * fetch a body, and open a connected client for an account.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.Protocol {
	public interface IImapServiceInternal {
		Task UpdateAttachmentInformationAsync(CommonDataStore dataStore, IAccount account, IList<IMessage> remoteMessages, IList<IMessage> localMessages);
		IMessage ConvertMessageSummary(IBelriVoMessageSummary summary, CommonDataStore dataStore, IAccount account, IFolder folder);
		Task DownloadAttachmentAsync(CommonDataStore dataStore, IAccount account, IMessage message, IBelriVoMailFolder remoteFolder, IBelriVoMessageSummary remoteMessage, int attachmentIndex, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Besides the filter conditions for the message, this also takes a previously created
		/// Task, lastTask, plus the open client and the folder pair.
		/// </summary>
		Task GetMessageBodyInternalAsync(IBelriVoImapClient client, IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IBelriVoMailFolder imapFolder, IFolder folder, IBelriVoMessageSummary summary, IMessage message, IFilterConditionContainer container, Task lastTask, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Returns a client for the account, which other calls here take as a parameter.
		/// </summary>
		IBelriVoImapClient Connect(IAccount account, CancellationToken cancellationToken = default(CancellationToken));
	}
}
