/*
 * Collects update-notification settings in one UpdateNotificationSettingsContainer, created
 * together with the builder. Each setter writes a field directly and returns this for chaining.
 * Build wraps the container in a LocalUpdateNotificationSettingsContainer, and any field never set
 * keeps the container's own default.
 */
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore
{
    public class UpdateNotificationSettingsContainerBuilder
    {
        /// <summary>
        /// Readonly, so every setter and every Build call work on this one instance for the
        /// builder's whole lifetime.
        /// </summary>
        private readonly UpdateNotificationSettingsContainer _container;

        public UpdateNotificationSettingsContainerBuilder()
        {
            _container = new UpdateNotificationSettingsContainer();
        }

        /// <summary>
        /// The long value is stored as is; this builder does no conversion or range check.
        /// </summary>
        public UpdateNotificationSettingsContainerBuilder DateWhenDialogWasLastDisplayed(long dateWhenDialogWasLastDisplayed)
        {
            _container.DateWhenDialogWasLastDisplayed = dateWhenDialogWasLastDisplayed;
            return this;
        }

        public UpdateNotificationSettingsContainerBuilder IsNotifiedByNotification(bool isNotifiedByNotification)
        {
            _container.IsNotifiedByNotification = isNotifiedByNotification;
            return this;
        }

        public UpdateNotificationSettingsContainerBuilder IsNotifiedByDialog(bool isNotifiedByDialog)
        {
            _container.IsNotifiedByDialog = isNotifiedByDialog;
            return this;
        }

        public UpdateNotificationSettingsContainerBuilder IsOkButtonPressed(bool isOkButtonPressed)
        {
            _container.IsOkButtonPressed = isOkButtonPressed;
            return this;
        }

        public UpdateNotificationSettingsContainerBuilder DoNotDisplayDialogFromNextTime(bool doNotDisplayDialogFromNextTime)
        {
            _container.DoNotDisplayDialogFromNextTime = doNotDisplayDialogFromNextTime;
            return this;
        }

        /// <summary>
        /// The parameter has the same name as the property. Because the left side accesses the
        /// property through _container, the right side refers to the parameter, so the argument is
        /// what gets stored.
        /// </summary>
        public UpdateNotificationSettingsContainerBuilder NextFetchTime(long NextFetchTime)
        {
            _container.NextFetchTime = NextFetchTime;
            return this;
        }

        public UpdateNotificationSettingsContainerBuilder ShouldCheckUpdateOnForeground(bool shouldCheckUpdateOnForeground)
        {
            _container.ShouldCheckUpdateOnForeground = shouldCheckUpdateOnForeground;
            return this;
        }

        /// <summary>
        /// Stored as given; later calls overwrite earlier ones, as with every setter here.
        /// </summary>
        public UpdateNotificationSettingsContainerBuilder IsUsedTestingSetting(bool isUsedTestingSetting)
        {
            _container.IsUsedTestingSetting = isUsedTestingSetting;
            return this;
        }

        /// <summary>
        /// The string is stored without any validation; null and empty values are accepted.
        /// </summary>
        public UpdateNotificationSettingsContainerBuilder CommonUrl(string commonUrl)
        {
            _container.CommonUrl = commonUrl;
            return this;
        }

        /// <summary>
        /// Calling Build more than once passes the same container object each time.
        /// </summary>
        public IUpdateNotificationSettingsContainer Build()
        {
            return new LocalUpdateNotificationSettingsContainer(_container);
        }
    }
}
