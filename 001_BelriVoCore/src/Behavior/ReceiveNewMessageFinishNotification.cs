/*
 * Marks the end of a new-message receive session and removes itself from SyncBehavior's pending
 * new-message list when the result arrives. An optional second notification receives the same
 * start and result callbacks first, so a caller can observe the session without replacing this
 * bookkeeping.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior
{
    public class ReceiveNewMessageFinishNotification : SyncBehaviorNotification
    {
        private readonly IProtocolNotificationForSyncBehavior _additionalNotification;

        #region Constructors
        public ReceiveNewMessageFinishNotification(SyncBehavior behavior, TriggerType trigger, IProtocolNotificationForSyncBehavior additionalNotification = null) : base(behavior, trigger)
        {
            _additionalNotification = additionalNotification;
        }
        #endregion

        #region Methods
        public override void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
        {
            // Respond to other notification
            _additionalNotification?.OnSessionStart(account, sessionType, trigger);
        }

        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // Respond to other notification
            _additionalNotification?.OnSessionResult(account, sessionType, result, trigger);

            // Forwarding comes before removal, so the extra listener hears the result while the
            // pending count still includes this entry.
            SyncBehavior.FinishSyncNewMessageOperation(this, result);
        }
        #endregion
    }
}
