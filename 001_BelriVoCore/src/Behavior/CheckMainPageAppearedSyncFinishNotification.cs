/*
 * Callback for a sync run tied to the main page appearing: when a session result arrives, control
 * returns to SyncBehavior to carry on receiving new messages.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior
{
    public class CheckMainPageAppearedSyncFinishNotification : SyncBehaviorNotification
    {
        ISyncTargetFoldersProvider _syncTargetFolders { get; }

        public CheckMainPageAppearedSyncFinishNotification(SyncBehavior behavior)
            : this(behavior, new DefaultSyncTargetFolders())
        { }

        public CheckMainPageAppearedSyncFinishNotification(SyncBehavior behavior, ISyncTargetFoldersProvider syncTargetFolders)
            : base(behavior, Protocol.TriggerType.ApplicationOperation)
        {
            _syncTargetFolders = syncTargetFolders;
        }

        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // The session's own trigger is forwarded unchanged, and the result and session type
            // are not consulted.
            SyncBehavior.ContinueMainPageAppearedReceiveNewMessage(account, this, trigger);
        }
    }
}
