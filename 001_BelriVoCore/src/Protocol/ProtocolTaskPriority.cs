/*
 * Task priority; values rise from Low (0) through High (1) to Immediate (2).
 */
namespace BelriVo.Core.Protocol {
	public enum ProtocolTaskPriority {
		Low,
		High,
		Immediate,
	}
}
