/*
 * Two notification priorities; High is zero and so is the default value.
 */
namespace BelriVo.Core.Notification {
	public enum NotificationPriority {
		High,
		Low,
	}
}
