/*
 * Platform side of notifications. It shows and cancels INotificationContainer items, one at a time
 * or as a list, and reports whether notifications are enabled. It also opens settings and lists
 * default settings, either synchronously or as a Task. Cancelling an account's notifications is an
 * async call that also takes the data store.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Notification {
	public interface IPlatformNotificationService {
		void Show(INotificationContainer container);

		bool IsNotificationEnabled();

		void Cancel(INotificationContainer container);

		void Cancel(IList<INotificationContainer> containers);

		void OnLocaleChanged();

		Task CancelForDeleateAccount(IAccount account, CommonDataStore dataStore);

		bool IsDefaultNotificationSettingAvailable { get; }

		void OpenSettings(IDefaultNotificationSetting notification);

		void OpenSettings();

		Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync();

		IList<IDefaultNotificationSetting> GetAllSettings();

		List<INotificationContainer> GetActiveNotifications(NotificationType type);
	}
}
