/*
 * Base for sync notifications: inherits the callbacks of NullProtocolNotification and adds the
 * owning SyncBehavior plus a settable trigger. A null trigger never counts as UserOperation in
 * SyncBehavior's pending counts.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior
{
    public class SyncBehaviorNotification : NullProtocolNotification, IProtocolNotificationForSyncBehavior
    {
        #region Properties
        protected internal SyncBehavior SyncBehavior { get; }
        public TriggerType? TriggerType { get; set; }
        #endregion

        #region Consructors
        public SyncBehaviorNotification(SyncBehavior syncBehavior) : this(syncBehavior, null)
        {
        }

        public SyncBehaviorNotification(SyncBehavior syncBehavior, TriggerType? triggerType)
        {
            SyncBehavior = syncBehavior;
            TriggerType = triggerType;
        }
        #endregion
    }
}
