/*
 * Implements the update-notification delegate with two members that only throw
 * NotSupportedException, so either call fails at once.
 */
using System;

namespace BelriVo.Core.UI.UpdateNotification
{
    public class UpdateNotificationServiceDelegateStub : IUpdateNotificationServiceDelegate
    {
        public void EnqueueWork()
        {
            throw new NotSupportedException();
        }

        public void SetNextUpdateNotificationAlarm(long nextFetchDelay)
        {
            throw new NotSupportedException();
        }
    }
}
