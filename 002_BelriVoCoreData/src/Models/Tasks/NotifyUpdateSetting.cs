/*
 * Creates, updates or reads the single notify-update settings record. The create task runs one
 * write transaction: it takes the first stored record, or adds a new one, and copies in only the
 * values the container has set. Values the container leaves null keep what was stored, or the new
 * object's defaults. It returns the record's data form after commit, and the get task returns null
 * when no record exists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class CreateNotifyUpdateSettingTask
    {
        private readonly UpdateNotificationSettingsContainer _container;

        public CreateNotifyUpdateSettingTask(UpdateNotificationSettingsContainer container)
        {
            _container = container;
        }

        internal Task<NotifyUpdateSettingData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // 重い処理
                return Execute();
            });
        }

        internal NotifyUpdateSettingData Execute()
        {
            // A null container returns null before the Realm is opened, so no record is created.
            if (_container == null) return null;
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realmWrapper.BeginWrite())
                {
                    // Uses the first record in the loaded list, and adds a fresh one when none
                    // exists, so a record is stored even when the container sets no values.
                    var setting = realmWrapper.All<NotifyUpdateSettingObject>().ToList().FirstOrDefault();
                    if (setting == null)
                    {
                        setting = new NotifyUpdateSettingObject();
                        realmWrapper.Add(setting, update: false);
                    }
                    // コンテナに値があれば更新する
                    if (_container.DateWhenDialogWasLastDisplayed != null) setting.DateWhenDialogWasLastDisplayed = (long)_container.DateWhenDialogWasLastDisplayed;
                    // Each nullable field overwrites the stored one only when it has a value; a
                    // container with only NextFetchTime set changes just that field.
                    if (_container.IsNotifiedByNotification != null) setting.IsNotifiedByNotification = (bool)_container.IsNotifiedByNotification;
                    if (_container.IsNotifiedByDialog != null) setting.IsNotifiedByDialog = (bool)_container.IsNotifiedByDialog;
                    if (_container.IsOkButtonPressed != null) setting.IsOkButtonPressed = (bool)_container.IsOkButtonPressed;
                    if (_container.NextFetchTime != null) setting.NextFetchTime = (long)_container.NextFetchTime;
                    if (_container.ShouldCheckUpdateOnForeground != null) setting.ShouldCheckUpdateOnForeground = (bool)_container.ShouldCheckUpdateOnForeground;
                    if (_container.DoNotDisplayDialogFromNextTime != null) setting.DoNotDisplayDialogFromNextTime = (bool)_container.DoNotDisplayDialogFromNextTime;
                    if (_container.IsUsedTestingSetting != null) setting.IsUsedTestingSetting = (bool)_container.IsUsedTestingSetting;
                    // A null CommonUrl means leave the stored value unchanged, so this path cannot
                    // set the stored URL back to null.
                    if (_container.CommonUrl != null) setting.CommonUrl = _container.CommonUrl;
                    trans.Commit();
                    // The data form is built after the commit, while the Realm instance is still
                    // open.
                    return setting.ToNotifyUpdateSettingData();
                }
            }
        }
    }

    internal class GetNotifyUpdateSettingTask
    {
        internal Task<NotifyUpdateSettingData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // 重い処理
                return Execute();
            });
        }

        internal NotifyUpdateSettingData Execute()
        {
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                var settingObject = realmWrapper.All<NotifyUpdateSettingObject>().ToList().FirstOrDefault();
                // Returns null when no settings record has been stored yet.
                return settingObject?.ToNotifyUpdateSettingData();
            }
        }
    }
}
