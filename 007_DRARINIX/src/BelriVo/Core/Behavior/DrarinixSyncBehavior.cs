/*
 * Starts a folder sync for each given account and keeps the notification objects for those syncs
 * in the inherited _newMessageNotifications collection. The two check methods differ in three
 * ways: the notification class, the folder provider that notification is built with, and the
 * trigger passed to ProtocolTaskManager.SyncFolder. Subscribe, Unsubscribe and NotificationCount
 * work on the same collection. A caller can therefore add or remove listeners alongside the ones
 * the checks register.
 */
namespace BelriVo.Core.Behavior
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using BelriVo.Core.DataStore;
    using BelriVo.Core.Protocol;

    /// <summary>
    /// DRARINIX　同期処理振る舞いクラス
    /// </summary>
    public class DrarinixSyncBehavior : SyncBehavior
    {
        public DrarinixSyncBehavior()
        {
        }

        public DrarinixSyncBehavior(CommonDataStore store):base(store)
        {
        }

        public override void CheckNewMessageOnMainPageAppeared(IList<IAccount> accountList)
        {
            foreach (var account in accountList)
            {
                // Each account gets its own notification, built with this behavior and an
                // appeared-page folder provider. It is added to the collection before its sync is
                // started.
                var notification =
                    new CheckMainPageAppearedSyncFinishNotification(this, new DrarinixSyncTargetFoldersOnMainPageAppeared());
                _newMessageNotifications.Add(notification);
                ProtocolTaskManager.SyncFolder(account, notification);
            }
        }

        public override void CheckNewMessageOnMainPage(IList<IAccount> accountList)
        {
            foreach (var account in accountList)
            {
                var notification =
                    new CheckMainPagePulldownSyncFinishNotification(this, new DrarinixSyncTargetFoldersOnMainPage());
                _newMessageNotifications.Add(notification);
                // The manual-refresh path passes TriggerType.Manual. The appeared-page path above
                // leaves the trigger to SyncFolder's default.
                ProtocolTaskManager.SyncFolder(account, notification, TriggerType.Manual);
            }
        }

        public override async Task<IList<IFolder>> GetSyncTargetFoldersAsync(IAccount account)
        {
            // Only Inbox folders are kept. An account with no Inbox in the store yields an empty
            // list.
            return (await _dataStore.GetFolderListAsync(account)).Where(arg => arg.FolderType == FolderType.Inbox).ToList();
        }

        internal void Subscribe(IProtocolNotificationForSyncBehavior notification)
        {
            _newMessageNotifications.Add(notification);
        }

        internal void Unsubscribe(IProtocolNotificationForSyncBehavior notification)
        {
            _newMessageNotifications.Remove(notification);
        }

        internal int NotificationCount()
        {
            return _newMessageNotifications.Count;
        }
    }
}
