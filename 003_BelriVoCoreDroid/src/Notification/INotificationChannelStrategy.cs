using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Notification;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// How notification settings are kept: as channels on Android 8 and later, not at all before.
	/// </summary>
	internal interface INotificationChannelStrategy
	{
		bool IsDefaultNotificationSettingAvailable { get; }

		IList<IDefaultNotificationSetting> GetAllSettings();

		Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync();

		void InitializeNotificationSettings();

		void OpenSettings(IDefaultNotificationSetting notification);
	}
}
