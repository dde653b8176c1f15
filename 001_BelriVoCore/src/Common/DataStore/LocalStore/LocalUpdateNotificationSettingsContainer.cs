/*
 * Wraps an UpdateNotificationSettingsContainer for reading through
 * IUpdateNotificationSettingsContainer. Every property reads the wrapped object live and passes
 * nulls through unchanged, and ToUpdateNotificationSettingsContainer returns that same object.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    /// <summary>
    /// Local Implementation Of IUpdateNotificationSettingsContainer.
    /// </summary>
    public class LocalUpdateNotificationSettingsContainer : IUpdateNotificationSettingsContainer
    {
        private readonly UpdateNotificationSettingsContainer _container;
        public long? DateWhenDialogWasLastDisplayed => _container.DateWhenDialogWasLastDisplayed;

        public bool? IsNotifiedByNotification => _container.IsNotifiedByNotification;

        public bool? IsNotifiedByDialog => _container.IsNotifiedByDialog;

        public bool? IsOkButtonPressed => _container.IsOkButtonPressed;

        public bool? DoNotDisplayDialogFromNextTime => _container.DoNotDisplayDialogFromNextTime;

        public long? NextFetchTime => _container.NextFetchTime;

        public bool? ShouldCheckUpdateOnForeground => _container.ShouldCheckUpdateOnForeground;

        public bool? IsUsedTestingSetting => _container.IsUsedTestingSetting;

        public string CommonUrl => _container.CommonUrl;


        /// <summary>
        /// The constructor is internal, so instances can only be created inside this assembly.
        /// </summary>
        internal LocalUpdateNotificationSettingsContainer(UpdateNotificationSettingsContainer container)
        {
            _container = container;
        }

        public UpdateNotificationSettingsContainer ToUpdateNotificationSettingsContainer()
        {
            return _container;
        }
    }
}
