/*
 * Per-account task queue. It hands out task builders and dispatches tasks, and it can cancel one
 * session type or cancel all work and freeze. It also awaits running work and reports whether send
 * tasks for given message ids are queued or running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IProtocolTaskManager {
		CompositeProtocolNotification Notification { get; }
		IProtocolTaskLists GetOperations(IAccount account);
		void Dispatch(IAccount account, ProtocolTask task);
		void CancelAndFreeze(IAccount account);
		void CancelSession(IAccount account, SessionType type);
		Task WaitWhileExecutingAsync(IAccount account);
		bool IsSendMessageTaskInQueueOrExecuting(IEnumerable<long> messageIds);
	}
}
