/*
 * Implements the core update-notification delegate for Android by starting
 * CoreUpdateNotificationWorker with the application context, either without a delay argument or
 * with nextFetchDelay.
 */
using Android.Content;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Droid.UpdateNotification;
using BelriVo.Core.Logging;

namespace DRARINIX.Common.Droid.UpdateNotification
{
    public class UpdateNotificationServiceDelegate : BelriVo.Core.UI.UpdateNotification.IUpdateNotificationServiceDelegate
    {
        public void EnqueueWork()
        {
            CoreUpdateNotificationWorker.Start(Android.App.Application.Context);
        }

        public void SetNextUpdateNotificationAlarm(long nextFetchDelay)
        {
            CoreUpdateNotificationWorker.Start(Android.App.Application.Context, nextFetchDelay);
        }
    }
}
