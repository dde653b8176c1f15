/*
 * Adapts the primary IMAP sync to a sub-account. The inherited SyncPeriod and pull-down handling
 * are kept, but they now run over a wider folder set, and a real folder sync is started where the
 * primary only reports success. The broad set drops Draft, AddressPortableMessage and PersonalData
 * but, unlike the primary's, keeps LocalBox. The daily set also keeps AddressPortableMessage.
 * Main-page-appeared, account creation and push all use the broad set instead of Inbox and
 * AutoSave.
 */
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Common.Behavior.ProtocolSyncActionBehavior
{
    public class DrarinixSubAccountImapSyncBehavior : DrarinixPrimaryImapSyncBehavior
    {
        public DrarinixSubAccountImapSyncBehavior(IAccount account) : base(account)
        {
        }

        public override Task<List<IFolder>> GetSyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
                 (await dataStore.GetFolderListAsync(Account)).Where(arg =>
                     arg.FolderType != FolderType.Draft && arg.FolderType != FolderType.AddressPortableMessage && arg.FolderType != FolderType.PersonalData)
                .ToList());
        }

        /// <summary>
        /// Hides the base method of the same name, since neither is virtual. The DailySync override
        /// below calls this one.
        /// </summary>
        internal Task<List<IFolder>> GetDailySyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
                (await dataStore.GetFolderListAsync(Account)).Where(arg =>
                     arg.FolderType != FolderType.Draft && arg.FolderType != FolderType.PersonalData)
                .ToList());
        }

        public override void SyncFolderMainPageAppeared(IAccount account, IProtocolNotification notification)
        {
            // Starts an actual folder sync that reports to the notification, instead of the base's
            // immediate Success.
            ProtocolTaskManager.SyncFolder(account, notification, trigger: TriggerType.BySystem);
        }

        public override async Task ReceiveNewMessageWhenAccountCreated(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType)
        {
            // There is no empty check here: an empty list is passed to ReceiveNewMessage as is,
            // unlike the base, which reports Skipped.
            var folderList = await GetSyncTargetFolder(dataStore);
            ProtocolTaskManager.ReceiveNewMessage(account, folderList, notification, trigger: triggerType);
        }

        public override async Task ContinueMainPageAppearedReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType)
        {
            var folderList = await GetSyncTargetFolder(dataStore);
            if (folderList.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(account, folderList, notification, trigger: triggerType);
                ProtocolTaskManager.ServerToClient(account, folderList, trigger: triggerType);
            }
            else
            {
                var result = new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSkipped };
                notification.OnSessionResult(account, SessionType.SyncFolder, result, triggerType);
            }
        }

        public override IProtocolNotificationForSyncBehavior SyncPushReceived(CommonDataStore dataStore, AutoReceiveParams param,
            IProtocolNotificationForSyncBehavior notification, TriggerType triggerType)
        {
            // Folder sync, receive and server-to-client all share the notification and trigger.
            // The folder list is read after SyncFolder is called.
            ProtocolTaskManager.SyncFolder(Account, notification, triggerType);
            var folderList = TaskUtil.GetResult(() => GetSyncTargetFolder(dataStore));
            ProtocolTaskManager.ReceiveNewMessage(Account, folderList, notification, triggerType);
            ProtocolTaskManager.ServerToClient(Account, folderList, notification, triggerType);
            return notification;
        }

        public override void DailySync(CommonDataStore store)
        {
            // Same order as the base daily sync, but over the wider daily set.
            var folderList = TaskUtil.GetResult(() => GetDailySyncTargetFolder(store));
            ProtocolTaskManager.ReceiveNewMessage(Account, folderList, trigger: TriggerType.DailySync);
            ProtocolTaskManager.ServerToClient(Account, folderList, trigger: TriggerType.DailySync);
        }
    }
}
