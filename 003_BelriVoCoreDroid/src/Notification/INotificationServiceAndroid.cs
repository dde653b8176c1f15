using BelriVo.Core.Notification;

namespace BelriVo.Core.Droid.Notification
{
    /// <summary>
    /// The Android part of the notification service: builds the platform notification for a container.
    /// </summary>
    public interface INotificationServiceAndroid
    {
        Android.App.Notification CreateNotification(INotificationContainer container);
    }
}
