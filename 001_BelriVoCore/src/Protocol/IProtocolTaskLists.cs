/*
 * Builds ProtocolTask objects for each operation: receiving new or old messages, sync in both
 * directions, folder sync, auto receive, attachments, bodies, body structure, all parts, sending
 * and junk reports. Each builds a task for one account and trigger, of the kind
 * IProtocolTaskManager.Dispatch accepts.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IProtocolTaskLists {
		ProtocolTask ReceiveNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger);
		/// <summary>
		/// The period bounds are DateTime here but long in IPlatformImapService.SyncMessagesAsync.
		/// </summary>
		ProtocolTask ReceiveOldMessage(IAccount account, IList<IFolder> folders, System.DateTime periodStartRequest, System.DateTime periodEndRequest, TriggerType trigger);
		ProtocolTask ServerToClient(IAccount account, IList<IFolder> folders, TriggerType trigger);
		ProtocolTask SyncFolder(IAccount account, TriggerType trigger);
		ProtocolTask AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger);
		/// <summary>
		/// Priority is nullable on the four builders that take it, so callers may pass none.
		/// </summary>
		ProtocolTask ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, TriggerType trigger, ProtocolTaskPriority? priority);
		ProtocolTask GetMessageBody(IAccount account, IFolder folder, long messageId, TriggerType trigger, ProtocolTaskPriority? priority);
		ProtocolTask FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger, ProtocolTaskPriority? priority);
		ProtocolTask FetchAllParts(IAccount account, IFolder folder, TriggerType trigger);
		ProtocolTask ClientToServer(IAccount account, TriggerType trigger);
		ProtocolTask SendMessage(IAccount account, long messageId, TriggerType trigger, ProtocolTaskPriority? priority);
		ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger);
	}
}
