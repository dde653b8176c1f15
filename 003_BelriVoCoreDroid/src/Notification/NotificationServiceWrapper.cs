/*
 * Exposes NotificationService through the platform notification interfaces but delays creating it.
 * The factory passed in runs only when a member is first used, and every member then forwards to
 * that one instance.
 */
using BelriVo.Core;
using BelriVo.Core.Common;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid;
using BelriVo.Core.Notification;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Droid.Notification
{
    public class NotificationServiceWrapper : IPlatformNotificationService, INotificationServiceAndroid
    {
        /// <summary>
        /// A Lazy built from only a factory is thread-safe in execution-and-publication mode, so
        /// concurrent first calls still create just one NotificationService.
        /// </summary>
        readonly Lazy<NotificationService> _instance;

        /// <summary>
        /// Reading this property is what runs the factory; later reads return the same object.
        /// </summary>
        public NotificationService Instance => _instance.Value;

        /// <summary>
        /// The factory is stored, not called, so building the wrapper does not create the service
        /// if it is never used.
        /// </summary>
        public NotificationServiceWrapper(Func<NotificationService> func)
        {
            _instance = new Lazy<NotificationService>(func);
        }

        public bool IsDefaultNotificationSettingAvailable => Instance.IsDefaultNotificationSettingAvailable;
        public void Show(INotificationContainer container) => Instance.Show(container);
        public bool IsNotificationEnabled() => Instance.IsNotificationEnabled();
        public void Cancel(INotificationContainer container) => Instance.Cancel(container);
        public void Cancel(IList<INotificationContainer> containers) => Instance.Cancel(containers);
        public void OnLocaleChanged() => Instance.OnLocaleChanged();
        public Task CancelForDeleateAccount(IAccount account, CommonDataStore dataStore) => Instance.CancelForDeleateAccount(account, dataStore);
        public void OpenSettings(IDefaultNotificationSetting notification) => Instance.OpenSettings(notification);
        public void OpenSettings() => Instance.OpenSettings();
        public Task<IList<IDefaultNotificationSetting>> GetAllSettingsAsync() => Instance.GetAllSettingsAsync();
        public IList<IDefaultNotificationSetting> GetAllSettings() => Instance.GetAllSettings();
        /// <summary>
        /// The limitation logic calls this to prune and reload its tracked list of new-message
        /// notifications.
        /// </summary>
        public List<INotificationContainer> GetActiveNotifications(NotificationType type) => Instance.GetActiveNotifications(type);

        public Android.App.Notification CreateNotification(INotificationContainer container) => Instance.CreateNotification(container);
    }
}
