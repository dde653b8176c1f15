/*
 * Ends the first stage of a new account's initial sync: when its session reports a result, it asks
 * SyncBehavior to start the new-message stage with the same trigger.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior
{
    public class InitialSyncFinishNotification : SyncBehaviorNotification
    {
        #region Constructors
        public InitialSyncFinishNotification(SyncBehavior behavior) : base(behavior)
        {
        }
        #endregion

        #region Methods
        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            SyncBehavior.ContinueDoInitialSync(account, this, trigger);
        }
        #endregion
    }
}
