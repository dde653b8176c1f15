/*
 * Callbacks from protocol sessions to observers. They cover session start, progress, result and
 * interruption, plus events for new messages, a determined old-message period, received bodies and
 * body structures. Others carry requests for body structure, all parts or a new-message check.
 * Every method takes the account, and most also take the SessionType and TriggerType.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IProtocolNotification {
		void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger);
		void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress);
		/// <summary>
		/// Carries an ISessionResult with the error code, the counts and the message ids.
		/// </summary>
		void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger);
		void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger);
		void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger);
		void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart);
		void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId);
		void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger);
		void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger);
		void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger);
		void OnRequestCheckNewMessage(IAccount account, IList<DataStore.IFolder> folders, TriggerType trigger);
	}
}
