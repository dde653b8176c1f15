/*
 * Platform IMAP sync entry points: folder sync, message sync for new messages or a requested
 * period, server-to-client and client-to-server sync, and body, body structure, part and
 * attachment fetches. Each returns a Task and receives an IProtocolNotification to report to,
 * along with a SessionType, a TriggerType and an ICancelInfo. UseProtocolLog and Trigger are
 * settable state shared by these calls.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;

namespace BelriVo.Core.Protocol {
	public interface IPlatformImapService
	{
		bool UseProtocolLog { get; set; }

		/// <summary>
		/// Nullable, so it may hold no trigger at all.
		/// </summary>
		TriggerType? Trigger { get; set; }

		/// <summary>
		/// The only call here that takes no data store.
		/// </summary>
		Task SyncRemoteFolderAsync(IProtocolNotification notification, SessionType sessionType, IAccount account, TriggerType trigger, ICancelInfo cancelInfo);

		Task SyncMessagesAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IList<IFolder> folders, TriggerType trigger, ICancelInfo cancelInfo);

		/// <summary>
		/// This overload bounds the sync period with two long values, unlike the DateTime bounds of
		/// IProtocolTaskLists.ReceiveOldMessage.
		/// </summary>
		Task SyncMessagesAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IList<IFolder> folders, long periodStartRequest, long periodEndRequest, TriggerType trigger, ICancelInfo cancelInfo);

		Task ServerToClientAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IList<IFolder> folders, TriggerType trigger, ICancelInfo cancelInfo);

		Task ReceiveAttachmentAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IMessage message, int attachmentIndex, TriggerType trigger, ICancelInfo cancelInfo);
		
		Task GetMessageBodyAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, long messageId, TriggerType trigger, ICancelInfo cancelInfo);

		Task FetchBodyStructureAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType trigger, ICancelInfo cancelInfo);

		Task FetchAllPartsAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, IFolder folder, TriggerType trigger, ICancelInfo cancelInfo);
		
		Task ClientToServerAsync(IProtocolNotification notification, SessionType sessionType, CommonDataStore dataStore, IAccount account, SyncOperationService service, TriggerType trigger, ICancelInfo cancelInfo);
	}
}
