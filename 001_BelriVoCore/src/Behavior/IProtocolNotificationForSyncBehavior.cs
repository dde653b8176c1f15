/*
 * Adds a nullable, settable TriggerType to IProtocolNotification so the trigger can travel with
 * the notification.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior {
	public interface IProtocolNotificationForSyncBehavior : IProtocolNotification
	{
		// 通知を受け取ったときに、起動時間を区別するため、トリガーを受け渡せるようにする
		TriggerType? TriggerType { get; set; }
	}
}
