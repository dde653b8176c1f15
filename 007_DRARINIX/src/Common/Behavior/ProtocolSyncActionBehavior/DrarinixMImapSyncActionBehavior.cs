/*
 * Limits IMAP sync for one account to its Inbox folders. Folder lists come from the
 * CommonDataStore and are filtered by folder type. Pull-down refresh passes the Inbox list to
 * ProtocolTaskManager.ReceiveNewMessage, and push handling is passed to
 * ProtocolTaskManager.AutoReceive. When a folder appears, the behavior only reports a successful
 * BySystem session and starts no server work.
 */
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Common.Behavior.ProtocolSyncActionBehavior
{
    public class DrarinixMImapSyncActionBehavior : ImapSyncActionBehavior
    {
        public DrarinixMImapSyncActionBehavior(IAccount account) : base(account)
        {
        }

        public override int SyncPeriod(TriggerType trigger)
        {
            // Every trigger gets a period of 0, whatever its type.
            return 0;
        }

        public override Task<List<IFolder>> GetSyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
                (await dataStore.GetFolderListAsync(Account)).Where(arg => arg.FolderType == FolderType.Inbox).ToList());
        }

        public override async Task SyncFolderAppeared(CommonDataStore dataStore, IFolder folder, IProtocolNotification notification)
        {
            // The account is read by the folder's AccountId. A SyncFolder session is then opened
            // and closed at once as Success, so listeners see a finished session although no
            // folder sync is started here.
            var account = await dataStore.GetAccountAsync(folder.AccountId);
            notification.OnSessionStart(account, SessionType.SyncFolder, TriggerType.BySystem);
            notification.OnSessionResult(account, SessionType.SyncFolder, new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSuccess }, TriggerType.BySystem);
        }

        public override void SyncFilterPullDown(IProtocolNotification notification, CommonDataStore dataStore)
        {
            var folderList = TaskUtil.GetResult(() => dataStore.GetFolderListAsync(Account))
                .Where(f => f.FolderType == FolderType.Inbox).ToList();

            // With no Inbox stored, the session is still closed, as Skipped with ByHand, so a
            // result is always reported.
            if (folderList.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(Account, folderList, notification);
            }
            else
            {
                notification.OnSessionResult(Account, SessionType.SyncFolder, new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSkipped }, TriggerType.ByHand);
            }
        }

        public override IProtocolNotificationForSyncBehavior SyncFolderWhenAccountCreated(IAccount account, IProtocolNotificationForSyncBehavior notification)
        {
            // Returning null means no follow-up notification object is handed back to the caller.
            return null;
        }

        public override IProtocolNotificationForSyncBehavior SyncPushReceived(CommonDataStore dataStore, AutoReceiveParams param,
            IProtocolNotificationForSyncBehavior notification, TriggerType triggerType)
        {
            // Push handling is delegated to AutoReceive with the given params. Null is returned
            // rather than the notification.
            ProtocolTaskManager.AutoReceive(Account, param, notification, triggerType);
            return null;
        }
    }
}
