/*
 * Forwards notification calls to a wrapped NotificationManager and converts between the platform
 * objects and the wrapper interfaces that callers use.
 */
using System.Linq;
using Android.App;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// Android.App.NotificationManagerWrapper のラッパークラス
	/// </summary>
	public class NotificationManagerWrapper : INotificationManagerWrapper
	{
		readonly NotificationManager _base;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="notificationManager"></param>
		public NotificationManagerWrapper(NotificationManager notificationManager)
		{
			_base = notificationManager;
		}

		/// <inheritdoc/>
		public IStatusBarNotification[] GetActiveNotifications()
		{
			// Every active notification is wrapped in a new StatusBarNotificationWrapper, and the
			// array is rebuilt on each call.
			return _base.GetActiveNotifications()
			            .ToList()
			            .Select(arg => new StatusBarNotificationWrapper(arg))
			            .ToArray();
		}

		/// <inheritdoc/>
		public void Notify(string tag, int id, INotificationWrapper notification)
		{
			// The cast needs the wrapper to hold an Android.App.Notification, as
			// NotificationWrapper does; any other object throws InvalidCastException.
			_base.Notify(tag, id, (Android.App.Notification) notification.Notification);
		}

		/// <inheritdoc/>
		public void Cancel(string tag, int id)
		{
			_base.Cancel(tag, id);
		}
	}
}
