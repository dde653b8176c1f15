/*
 * Limits how many new-message notifications stay on screen by keeping its own list of the ones it
 * has shown. OnShowNotification holds a lock on that list while it decides. Other notification
 * types and message ids it already tracks are allowed through. A notification older than a full
 * limit's worth of tracked ones is refused. Otherwise the list is pruned against the platform's
 * active notifications, the oldest is cancelled if needed, and the new one is recorded.
 * OnApplicationStarted reloads the list from the platform on a background task.
 */
using System;
using System.Collections.Generic;
using static Java.Util.ResourceBundle;
using AndroidX.Annotations;
using BelriVo.Core.Notification;
using System.Threading.Tasks;
using System.Linq;
using static Android.OS.Build;

namespace BelriVo.Core.Droid.Notification
{
    public class AndroidNotificationLimitationCircumvent : BelriVo.Core.Common.Notification.INotificationLimitationCircumvent
    {
        const string LogTag = "NotificationLimitation";

        [VisibleForTesting]
        internal List<INotificationContainer> ShownNotificationsForTest => _shownNewMessageNotifications.ToList();

        /// <summary>
        /// this use mainly for receive message during apps is not operated.
        /// </summary>
        static readonly int NewMessageNotificationsLimit = VERSION.SdkInt > Android.OS.BuildVersionCodes.P ? 20 : 45;

        List<INotificationContainer> _shownNewMessageNotifications = new List<INotificationContainer>();

        public bool OnShowNotification(IPlatformNotificationService notificationService, INotificationContainer container)
        {
            lock (_shownNewMessageNotifications)
            {
                if (container.NotificationType != NotificationType.NewMessage) return true;

                // Showing a tracked message id again is allowed without adding a second entry, so
                // the count does not grow.
                if (_shownNewMessageNotifications.Any(a => a.MessageId == container.MessageId)) return true;

                // Counts only tracked notifications received after this one. With a limit of 20
                // and 20 newer entries, this one would be the oldest, so it is refused.
                if (_shownNewMessageNotifications
                    .Count(a => a.ReceivedDate > container.ReceivedDate) >= NewMessageNotificationsLimit)
                {
                    //About this situation
                    //Many notifications have come in a short period of time, and the notification should not be displayed in this way. Most oldest notification should be deleted to show the newly arrived notification.
                    return false;
                }

                var activeNotifications = notificationService.GetActiveNotifications(NotificationType.NewMessage);
                // An empty active list leaves the tracked list as it is instead of clearing it.
                if (activeNotifications.Any())
                {
                    _shownNewMessageNotifications.RemoveAll(tobeRemoved => activeNotifications.All(a => a.MessageId != tobeRemoved.MessageId));
                }

                // Example: with 20 tracked and a limit of 20, 21 > 20, so the service is asked to
                // cancel the earliest-received one before the new one is added.
                if (_shownNewMessageNotifications.Count + 1 > NewMessageNotificationsLimit)
                {
                    RemoveOldestNotification(notificationService);
                }

                _shownNewMessageNotifications.Add(container);

                return true;
            }
        }

        public void OnCancelNotification(INotificationContainer container)
        {
            if (container.NotificationType != NotificationType.NewMessage) return;

            _shownNewMessageNotifications.RemoveAll(a => a.MessageId == container.MessageId);
        }

        public async Task OnApplicationStarted(IPlatformNotificationService notificationService)
        {
            await Task.Run(() =>
            {
                EnqueueAllActiveNewMessageNotifications(notificationService);
            });
        }

        void EnqueueAllActiveNewMessageNotifications(IPlatformNotificationService notificationService)
        {
            // Replaces the whole list with the platform's current one, discarding anything tracked
            // before.
            _shownNewMessageNotifications = notificationService.GetActiveNotifications(NotificationType.NewMessage);
        }

        void RemoveOldestNotification(IPlatformNotificationService notificationService)
        {
            var removeTarget = _shownNewMessageNotifications.OrderBy(a => a.ReceivedDate).First();
            notificationService.Cancel(removeTarget);
        }
    }
}
