/*
 * Session outcome: a settable error code, total and success counts, and message ids.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface ISessionResult {
		ProtocolErrorCodes ErrorCodes { get; set; }
		int TotalCount { get; }
		int SuccessCount { get; }
		long[] MsgIds { get; }
	}
}
