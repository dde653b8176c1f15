namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// A notification that is shown in the status bar, told apart by its id and tag.
	/// </summary>
	public interface IStatusBarNotification
	{
		object StatusBarNotification { get; }

		int Id { get; }

		string Tag { get; }
	}
}
