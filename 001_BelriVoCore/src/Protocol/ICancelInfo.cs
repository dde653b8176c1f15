/*
 * Interruption flag plus a CancellationToken, handed to the sync and send service calls.
 */
using System.Threading;

namespace BelriVo.Core.Protocol {
	public interface ICancelInfo {
		bool Interrupted { get; }
		CancellationToken CancellationToken { get; }
	}
}
