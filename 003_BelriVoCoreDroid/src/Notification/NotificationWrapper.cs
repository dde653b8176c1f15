namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// Android.App.Notification のラッパークラス
	/// </summary>
	public class NotificationWrapper : INotificationWrapper
	{
		/// <summary>
		/// Holds the platform notification unchanged; NotificationManagerWrapper.Notify casts it
		/// back.
		/// </summary>
		readonly Android.App.Notification _base;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="notification"></param>
		public NotificationWrapper(Android.App.Notification notification)
		{
			_base = notification;
		}

		/// <inheritdoc/>
		public object Notification => _base;
	}
}
