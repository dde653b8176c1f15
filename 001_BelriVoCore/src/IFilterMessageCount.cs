/*
 * Pairs a filter id with its unread message count.
 */
namespace BelriVo.Core {
	public interface IFilterMessageCount {
		int FilterId { get; }
		int UnreadCount { get; }
	}
}
