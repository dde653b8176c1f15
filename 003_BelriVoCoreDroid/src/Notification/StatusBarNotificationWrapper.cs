/*
 * Wraps a platform status bar notification and exposes the raw object, its id and its tag. Id is
 * implemented explicitly, so it can be reached only through an IStatusBarNotification reference.
 */
namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// Android.Service.Notification.StatusBarNotification のラッパー
	/// </summary>
	public class StatusBarNotificationWrapper : IStatusBarNotification
	{
		readonly Android.Service.Notification.StatusBarNotification _base;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="statusBarNotification"></param>
		public StatusBarNotificationWrapper(Android.Service.Notification.StatusBarNotification statusBarNotification)
		{
			_base = statusBarNotification;
		}

		/// <inheritdoc/>
		public object StatusBarNotification => _base;

		/// <inheritdoc/>
		int IStatusBarNotification.Id => _base.Id;

		/// <inheritdoc/>
		public string Tag => _base.Tag;
	}
}
