/*
 * Declares hooks to queue update-notification work and to set the next alarm delay.
 */
namespace BelriVo.Core.UI.UpdateNotification
{
    public interface IUpdateNotificationServiceDelegate
    {
        void EnqueueWork();
        void SetNextUpdateNotificationAlarm(long nextFetchDelay);
    }
}
