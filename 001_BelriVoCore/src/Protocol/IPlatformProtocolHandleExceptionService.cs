/*
 * Turns exceptions into ProtocolErrorCodes, decides whether one is fatal for an account, and
 * handles one for a session; msgIds is optional and defaults to null.
 */
using System;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IPlatformProtocolHandleExceptionService {
		void HandleException(IProtocolNotification notification, IAccount account, SessionType type, Exception e, TriggerType trigger, bool interrupt, long[] msgIds = null);
		ProtocolErrorCodes ConvertException(Exception e);
		bool IsFatalException(IAccount account, Exception e, string message); 
	}
}
