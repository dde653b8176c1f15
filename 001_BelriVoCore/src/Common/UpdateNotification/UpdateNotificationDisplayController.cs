/*
 * Decides whether to show the pending update notice as a dialog or as a system notification, and
 * records the outcome in the stored notify-update settings. The public dialog entry builds two
 * delegates, one showing the alert text in the chosen language and one opening a link. It hands
 * them to an internal routine that reads the stored update information and settings, asks the
 * first notification's condition whether a dialog is due, and saves what the user chose. The
 * notification path posts a high-priority system notification of the update-notify type, and the
 * hide method cancels with a container of that same type.
 */
using Unity;
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.UpdateNotification;
using BelriVo.Core.Utility;
using Xamarin.Forms;
using INotifyCondition = BelriVo.Core.Common.UpdateNotification.INotifyCondition;
using INotifyUpdateSetting = BelriVo.Core.DataStore.INotifyUpdateSetting;
using IPlatformNotificationService = BelriVo.Core.Notification.IPlatformNotificationService;
using NotificationContainerBuilder = BelriVo.Core.Notification.NotificationContainerBuilder;
using NotificationPriority = BelriVo.Core.Notification.NotificationPriority;
using NotificationType = BelriVo.Core.Notification.NotificationType;

namespace BelriVo.Core.Common.UpdateNotification
{
    public static class UpdateNotificationDisplayController
    {
        /// <summary>
        /// Cancels the update notification with a container built from only the UpdateNotify type,
        /// the same type the show path uses.
        /// </summary>
        public static void HideUpdateNotification()
        {
            var platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
            var container = new NotificationContainerBuilder(NotificationType.UpdateNotify).Build();
            platformNotificationService.Cancel(container);
        }

        public static async Task ShowUpdateDialogIfNeededAsync(
            Page page,
            CommonDataStore dataStore,
            string doNotDisplayDialogFromNextTime,
            string ok,
            string cancel,
            string locale)
        {
            Func<IUpdateInfoNotification, Task<UpdateNotificationAlertResult>> displayAlert =
                async notification =>
                {
                    // Any locale other than exactly "Jp" falls back to the English message.
                    var message = locale == "Jp" ? notification.MessageJp : notification.MessageEn;

                    //If Severity is OneTime, we want to ignore doNotDisplayDialogFromNextTime here,
                    //because user must be able to view this notification.
                    if (notification.Severity == UpdateInfoNotificationSeverityType.OneTime.ToInt())
                        doNotDisplayDialogFromNextTime = null;

                    return await UpdateNotificationAlert.DisplayAlert(page, message, doNotDisplayDialogFromNextTime, ok, cancel);
                };

            // Opens the link only when it parses as an absolute URI; a null, empty or relative
            // string leaves uri null and nothing happens.
            Action<string> openUriIfValid = 
                sUri =>
                {
                    Uri uri;
                    Uri.TryCreate(sUri, UriKind.Absolute, out uri);

                    if (uri != null)
                    {
                        new DeviceWrapper().OpenUri(uri);
                    }
                };

            await InternalShowUpdateDialogIfNeededAsync(page, dataStore, displayAlert, openUriIfValid);
        }

        internal static async Task InternalShowUpdateDialogIfNeededAsync(
            Page page,
            CommonDataStore dataStore,
            Func<IUpdateInfoNotification, Task<UpdateNotificationAlertResult>> displayAlert,
            Action<string> openUriIfValid)
        {
            INotifyUpdateSetting settings = await dataStore.GetNotifyUpdateSettingAsync();
            var information = await dataStore.GetUpdateInformationAsync();

            // Without stored update information there is nothing to show, so no dialog appears and
            // no setting is written.
            if (information == null)
            {
                return;
            }

            var notification = information.Notifications.FirstOrDefault();

            // FirstOrDefault can return null here, so it is checked before this call,
            // as in ShowUpdateNotificationIfNeededAsync.
            if (notification == null)
            {
                return;
            }
            INotifyCondition notifyCondition = notification.GetNotifyCondition(settings);

            // A null page skips both the dialog and the settings write below, so nothing is
            // recorded as displayed.
            if (page != null && notifyCondition.ShouldShowUpdateInformationDialog())
            {
                UpdateNotificationAlertResult results = await displayAlert(notification);
                if (results.CloseReason == UpdateNotificationAlertCloseReason.Accept)
                {
                    // On accept the tray notification is removed first, then the notification's
                    // link opens if it is a valid absolute URI.
                    HideUpdateNotification();

                    openUriIfValid(notification?.Url);
                }

                // Recorded on accept and cancel alike: display time as Unix milliseconds from UTC
                // now, shown-by-dialog, whether OK was pressed, and the checkbox state returned by
                // the alert.
                IUpdateNotificationSettingsContainer container = new UpdateNotificationSettingsContainerBuilder()
                    .DateWhenDialogWasLastDisplayed(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.UtcNow))
                    .IsNotifiedByDialog(true)
                    .IsOkButtonPressed(results.CloseReason == UpdateNotificationAlertCloseReason.Accept)
                    .DoNotDisplayDialogFromNextTime(results.DoNotDisplayDialogFromNextTime)
                    .Build();

                await dataStore.CreateNotifyUpdateSettingAsync(container);
            }
        }

        public static async Task ShowUpdateNotificationIfNeededAsync(CommonDataStore dataStore, IUpdateInformation information, string locale)
        {
            if (information == null)
            {
                return;
            }
            var notification = information.Notifications.FirstOrDefault();
            var settings = await dataStore.GetNotifyUpdateSettingAsync();

            // Both a first notification and stored settings are required; if either is missing, no
            // notification is shown and no setting changes.
            if ((notification == null) || (settings == null))
            {
                return;
            }

            if (notification.GetNotifyCondition(settings).ShouldShowUpdateInformationNotification())
            {
                IPlatformNotificationService platformNotificationService = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
                IHtmlUtil htmlUtil = DependencyManager.Instance.Container.Resolve<IHtmlUtil>();
                var message = locale == "Jp" ? notification.MessageJp : notification.MessageEn;

                // The HTML message becomes plain text for the title, the URL goes along as
                // sub-info, and KeepNotifying decides whether the notification can be erased.
                var builder = new NotificationContainerBuilder(NotificationType.UpdateNotify)
                    .Title(htmlUtil.ConvertHtmlToPlainText(message))
                    .SubInfo(notification.Url)
                    .AutoCancel(true)
                    .IsNotErasable(notification.KeepNotifying)
                    .Priority(NotificationPriority.High);

                platformNotificationService.Show(builder.Build());

                // Records that the notice went out as a system notification, separately from the
                // flags written by the dialog path.
                IUpdateNotificationSettingsContainer container = new UpdateNotificationSettingsContainerBuilder()
                    .IsNotifiedByNotification(true)
                    .Build();
                await dataStore.CreateNotifyUpdateSettingAsync(container);
            }
        }
    }
}
