/*
 * Callback for a sync run started by pulling down the main page, built with a user-operation
 * trigger: a session result hands control back to SyncBehavior to keep receiving new messages.
 */
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Behavior
{
    public class CheckMainPagePulldownSyncFinishNotification : SyncBehaviorNotification
    {
        ISyncTargetFoldersProvider _syncTargetFolders { get; }

        public CheckMainPagePulldownSyncFinishNotification(SyncBehavior behavior)
            : this(behavior, new DefaultSyncTargetFolders())
        { }

        public CheckMainPagePulldownSyncFinishNotification(SyncBehavior behavior, ISyncTargetFoldersProvider syncTargetFolders)
            : base(behavior, Protocol.TriggerType.UserOperation)
        {
            _syncTargetFolders = syncTargetFolders;
        }

        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // TriggerType here is the base's nullable property, not the enum. When it holds a
            // value, it wins over the session's trigger.
            SyncBehavior.ContinueMainPagePullDownReceiveNewMessage(account, this, TriggerType.HasValue ? TriggerType.Value : trigger);
        }
    }
}
