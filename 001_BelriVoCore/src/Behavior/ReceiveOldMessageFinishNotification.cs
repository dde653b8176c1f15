/*
 * Tracks one old-message receive request, always with the UserOperation trigger so it counts
 * toward SyncBehavior's old-message progress. On a result it publishes success or failure and then
 * drops itself from the pending list; when the protocol settles a sync period start for a folder,
 * it relays that pair.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;

namespace BelriVo.Core.Behavior
{
    public class ReceiveOldMessageFinishNotification : SyncBehaviorNotification
    {
        #region Constructors
        public ReceiveOldMessageFinishNotification(SyncBehavior behavior) : base(behavior, Protocol.TriggerType.UserOperation)
        {
        }
        #endregion

        #region Methods
        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            SyncBehavior.SyncOldMessageResultStatus(result);
            SyncBehavior.FinishSyncOldMessageOperation(this, result);
        }

        public override void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart)
        {
            SyncBehavior.NotifyOldMessageSyncPeriodDetermined(folder, determinedPeriodStart);
        }
        #endregion
    }
}
