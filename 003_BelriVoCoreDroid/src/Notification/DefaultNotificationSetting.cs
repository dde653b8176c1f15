/*
 * Holds a notification setting's category and id, which are fixed at construction; only code in
 * this assembly can create one.
 */
using BelriVo.Core.Notification;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// IDefaultNotificationSetting のAndroidO用実装クラス
	/// </summary>
	public class DefaultNotificationSetting : IDefaultNotificationSetting
	{
		/// <inheritdoc/>
		public string Id { get; }

		/// <inheritdoc/>
		public string Category { get; }

		internal DefaultNotificationSetting(string category, string id)
		{
			Category = category;
			Id = id;
		}
	}
}
