/*
 * A channel strategy with no default notification settings: availability reports false,
 * initialising and opening settings do nothing, and both ways of listing settings throw
 * NotSupportedException.
 */
using System.Collections.Generic;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Notification;

namespace BelriVo.Core.Droid.Notification
{
	internal class NotificationChannelStrategy_AndroidNOrOlder : INotificationChannelStrategy
	{
		/// <summary>
		///不要
		/// </summary>
		/// <param name="context"></param>
		internal NotificationChannelStrategy_AndroidNOrOlder(IContextWrapper context)
		{

		}

		/// <inheritdoc />
		public bool IsDefaultNotificationSettingAvailable => false;

		/// <inheritdoc />
		public IList<IDefaultNotificationSetting> GetAllSettings()
		{
			// Check IsDefaultNotificationSettingAvailable before listing, because listing always
			// throws with this strategy.
			throw new System.NotSupportedException();
		}

		/// <inheritdoc />
		public void InitializeNotificationSettings()
		{
		}

		/// <inheritdoc />
		public System.Threading.Tasks.Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync()
		{
			throw new System.NotSupportedException();
		}

		/// <inheritdoc />
		public void OpenSettings(IDefaultNotificationSetting notification)
		{
		}
	}
}
