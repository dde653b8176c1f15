using System;
using BelriVo.Core.Notification;
using BelriVo.Core.Protocol;
using BelriVo.Core.Resources;
namespace BelriVo.Core.Droid
{
	/// <summary>
	/// Maps protocol tasks to priority and notification data. Only ReceiveMail tasks have
	/// notification data; any other trigger throws.
	/// </summary>
	public static class ProtocolTaskExtension
	{

		/// <summary>
		/// Check whether ProtocolTask can be executed parallely or not.
		/// </summary>
		public static bool IsPriorityTask(this ProtocolTask task)
		{
			return task.Trigger == TriggerType.ReceiveMail;
		}

		/// <summary>
		/// Get notificationType by task type.
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		public static NotificationType GetNotificationType(this ProtocolTask task)
		{
			// Callers should check IsPriorityTask first, because every other trigger throws here.
			if (task.Trigger == TriggerType.ReceiveMail)
			{
				return NotificationType.NewMessage;
			}
			throw new InvalidOperationException("Non priority task.");
		}

		/// <summary>
		/// Get notification title name (Single Display differs by TriggerType) 
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		public static string GetNotificationTitle(this ProtocolTask task)
		{
			if (task.Trigger == TriggerType.ReceiveMail)
			{
				return AppCoreResources.NotificationTitleReceiveNewMessage;
			}
			throw new InvalidOperationException("Non priority task.");
		}
	}
}
