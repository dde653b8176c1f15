/*
 * Chooses which folders of a primary IMAP account are synced for each trigger and passes them to
 * ProtocolTaskManager. Three folder filters over the data store's folder list serve different
 * paths. The broad set excludes Draft, AddressPortableMessage, PersonalData and LocalBox and is
 * used for pull-down refresh. Inbox plus AutoSave is used when the main page appears, on account
 * creation and on push. That pair plus AddressPortableMessage is used for daily sync. Most paths
 * start ReceiveNewMessage and then ServerToClient on the same list, and several close the session
 * as Skipped when the filter returns nothing.
 */
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Protocol;
using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Common.Behavior.ProtocolSyncActionBehavior
{
    public class DrarinixPrimaryImapSyncBehavior : ImapSyncActionBehavior
    {
        public DrarinixPrimaryImapSyncBehavior(IAccount account) : base(account)
        {
        }

        public override int SyncPeriod(TriggerType trigger)
        {
            // DailySync uses a period of 120. Every other trigger, including BySystem and ByHand,
            // uses 7.
            if (trigger == TriggerType.DailySync)
            {
                return 120;
            }

            return 7;
        }

        public override Task<List<IFolder>> GetSyncTargetFolder(CommonDataStore dataStore)
        {
            // Drafts, address-portable messages and personal data are left out of the general
            // target set, and so is the app's local folder, which the server does not have.
            return Task.Run(async () =>
                (await dataStore.GetFolderListAsync(Account)).Where(arg =>
                    arg.FolderType != FolderType.Draft && arg.FolderType != FolderType.AddressPortableMessage &&
                    !(arg.FolderType == FolderType.PersonalData) && arg.FolderType != FolderType.LocalBox).ToList());
        }

        /// <summary>
        /// Returns only Inbox and AutoSave, the narrow set used when the main page appears, on
        /// account creation and on push.
        /// </summary>
        internal Task<List<IFolder>> GetPrimarySyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
                (await dataStore.GetFolderListAsync(Account)).Where(arg =>
                    arg.FolderType == FolderType.Inbox || arg.FolderType == FolderType.AutoSave)
                .ToList());
        }

        /// <summary>
        /// Adds AddressPortableMessage, which the broad set leaves out, to Inbox and AutoSave for
        /// the daily sync. This method is not virtual: the sub-account class declares its own
        /// method of the same name, and its own DailySync calls that one.
        /// </summary>
        internal Task<List<IFolder>> GetDailySyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
                (await dataStore.GetFolderListAsync(Account)).Where(arg =>
                    arg.FolderType == FolderType.Inbox || arg.FolderType == FolderType.AutoSave || arg.FolderType == FolderType.AddressPortableMessage)
                .ToList());
        }

        /// <summary>
        /// Reports a finished SyncFolderAndMessage session as Success without starting any task.
        /// The fetch itself is done by ContinueMainPageAppearedReceiveNewMessage.
        /// </summary>
        public override void SyncFolderMainPageAppeared(IAccount account, IProtocolNotification notification)
        {
            notification.OnSessionStart(account, SessionType.SyncFolderAndMessage, TriggerType.BySystem);
            notification.OnSessionResult(account, SessionType.SyncFolderAndMessage, new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSuccess }, TriggerType.BySystem);
        }

        public override async Task ContinueMainPageAppearedReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType)
        {
            var folderList = await GetPrimarySyncTargetFolder(dataStore);
            if (folderList.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(account, folderList, notification, trigger: triggerType);
                // Only ReceiveNewMessage gets the notification. ServerToClient runs with the same
                // folders and trigger but reports to no listener.
                ProtocolTaskManager.ServerToClient(account, folderList, trigger: triggerType);
            }
            else
            {
                var result = new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSkipped };
                notification.OnSessionResult(account, SessionType.SyncFolder, result, triggerType);
            }
        }

        public override async Task ContinueMainPagePullDownReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType)
        {
            var folderList = await GetSyncTargetFolder(dataStore);
            // Unlike the main-page-appeared path, an empty list reports nothing here, and
            // ServerToClient is called without the trigger.
            if (folderList.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(account, folderList, notification, trigger: triggerType);
                ProtocolTaskManager.ServerToClient(account, folderList);
            }
        }

        public override void SyncFilterPullDown(IProtocolNotification notification, CommonDataStore dataStore)
        {
            ProtocolTaskManager.SyncFolder(Account);
            var folderList = TaskUtil.GetResult(() => GetSyncTargetFolder(dataStore));

            if (folderList.Any())
            {
                // Here the notification goes to ServerToClient rather than to ReceiveNewMessage,
                // the reverse of the main-page paths.
                ProtocolTaskManager.ReceiveNewMessage(Account, folderList);
                ProtocolTaskManager.ServerToClient(Account, folderList, notification);
            }
            else
            {
                notification.OnSessionResult(Account, SessionType.SyncFolder, new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSkipped }, TriggerType.ByHand);
            }
        }

        public override async Task ReceiveNewMessageWhenAccountCreated(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType)
        {
            var folderList = await GetPrimarySyncTargetFolder(dataStore);
            // With no Inbox or AutoSave stored (the first folder sync failed), the session is closed
            // with Skipped, as on the main-page-appeared path.
            if (folderList.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(account, folderList, notification, trigger: triggerType);
            }
            else
            {
                notification.OnSessionResult(account, SessionType.SyncFolder, new SessionResult { ErrorCodes = ProtocolErrorCodes.ErrorCodeSkipped }, triggerType);
            }
        }

        public override IProtocolNotificationForSyncBehavior SyncPushReceived(CommonDataStore dataStore, AutoReceiveParams param,
            IProtocolNotificationForSyncBehavior notification, TriggerType triggerType)
        {
            // Blocks on the folder query through TaskUtil.GetResult because this override is
            // synchronous. An empty list is passed on without a check.
            var folderList = TaskUtil.GetResult(() => GetPrimarySyncTargetFolder(dataStore));
            ProtocolTaskManager.ReceiveNewMessage(Account, folderList, notification, triggerType);
            ProtocolTaskManager.ServerToClient(Account, folderList, trigger: triggerType);
            // Returns the notification it received, where DrarinixMImapSyncActionBehavior returns
            // null.
            return notification;
        }

        public override void DailySync(CommonDataStore store)
        {
            // Daily sync passes no notification, so neither task reports to a listener.
            var folderList = TaskUtil.GetResult(() => GetDailySyncTargetFolder(store));
            ProtocolTaskManager.ReceiveNewMessage(Account, folderList, trigger: TriggerType.DailySync);
            ProtocolTaskManager.ServerToClient(Account, folderList, trigger: TriggerType.DailySync);
        }
    }
}
