/*
 * Read-only description of one notification: its kind, account and folder, display text, priority,
 * dismissal flags, optional progress and message details. IPlatformNotificationService shows and
 * cancels these, and also lists the active ones.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Notification {
	public interface INotificationContainer {
		NotificationType NotificationType { get; }
		IAccount Account { get; }
		IFolder Folder { get; }
		string Title { get; }
		string Content { get; }
		string SubInfo { get; }
		NotificationPriority Priority { get; }
		bool IsNotErasable { get; }
		long MessageId { get; }
		bool AutoCancel { get; }
		bool HasProgress { get; }
		double MaxProgress { get; }
		double CurrentProgress { get; }
		Dictionary<string, object> UserInfo { get; }
		bool IsBodyReceiveNotification { get; }
		long? ReceivedDate { get; }
		string FromAddress { get; }
		double ElapsedTime { get; }
	}
}
