namespace BelriVo.Core.Droid.Notification
{
	public interface INotificationWrapper
	{
		object Notification { get; }
	}
}
