/*
 * Gives read-only access to stored update-notification settings: each property reads through to
 * the held NotifyUpdateSettingData on every access, and ToNotifyUpdateSettingData hands back the
 * data given to the constructor.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalNotifyUpdateSetting : INotifyUpdateSetting
    {
        private readonly NotifyUpdateSettingData _data;

        public long DateWhenDialogWasLastDisplayed => _data.DateWhenDialogWasLastDisplayed;
        public bool IsNotifiedByNotification => _data.IsNotifiedByNotification;
        public bool IsNotifiedByDialog => _data.IsNotifiedByDialog;
        public bool IsOkButtonPressed => _data.IsOkButtonPressed;
        public bool DoNotDisplayDialogFromNextTime => _data.DoNotDisplayDialogFromNextTime;
        /// <summary>
        /// Null passes through unchanged when the data holds no next fetch time.
        /// </summary>
        public long? NextFetchTime => _data.NextFetchTime;
        public bool ShouldCheckUpdateOnForeground => _data.ShouldCheckUpdateOnForeground;
        public bool IsUsedTestingSetting => _data.IsUsedTestingSetting;
        public string CommonUrl => _data.CommonUrl;

        /// <summary>
        /// The data is kept with no null check, so a null only fails when a property is first read.
        /// </summary>
        public LocalNotifyUpdateSetting(NotifyUpdateSettingData data)
        {
            _data = data;
        }

        public NotifyUpdateSettingData ToNotifyUpdateSettingData()
        {
            return _data;
        }
    }
}
