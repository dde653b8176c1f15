namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// The calls NotificationService makes on Android's NotificationManager.
	/// </summary>
	public interface INotificationManagerWrapper
	{
		IStatusBarNotification[] GetActiveNotifications();

		void Notify(string tag, int id, INotificationWrapper notification);

		void Cancel(string tag, int id);
	}
}
