/*
 * Exposes the message id that a send task is for.
 */
namespace BelriVo.Core.Protocol {
	public interface ISendMessageProtocolTask {
		long MessageId { get; }
	}
}
