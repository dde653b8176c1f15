/*
 * Decides how IMAP mail syncing responds to app events for one account: screens appearing,
 * pull-down refreshes, push notices and account creation. Most methods choose folders and a
 * trigger type, then hand the work to ProtocolTaskManager. A few skip the server and only report a
 * started session followed by an immediate result, so listeners still see a finished session. Sync
 * targets are the Inbox, Sent, Trash and Drafts folders; push handling takes only the Inbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior
{
    using Behavior = BelriVo.Core.Behavior;
    public class ImapSyncActionBehavior : IProtocolSyncActionBehavior
    {
        protected readonly IAccount Account;
        public virtual int FetchMessagesNum { get; } = 100;
        public virtual int SyncMessageUnit { get; } = 100;

        public virtual int FetchBodyStructureNum { get; } = 25;

        public virtual int FetchMessagesPeriodDays { get; } = 7;

        public virtual DateTime FetchOldMessagesThresholdDate { get; } = new DateTime(1900, 1, 1);

        public ImapSyncActionBehavior(IAccount account)
        {
            this.Account = account;
        }

        public virtual int SyncPeriod(TriggerType trigger)
        {
            return 7;
        }

        /// <summary>
        /// Reads the folders of the account given to the constructor. The returned list may be
        /// empty.
        /// </summary>
        public virtual Task<List<IFolder>> GetSyncTargetFolder(CommonDataStore dataStore)
        {
            return Task.Run(async () =>
            {
                var folders = await dataStore.GetFolderListAsync(this.Account);
                return folders.Where(arg => arg.FolderType == FolderType.Inbox ||
                    arg.FolderType == FolderType.Sent ||
                    arg.FolderType == FolderType.Trash ||
                    arg.FolderType == FolderType.Drafts).ToList();
            });
        }

        /// <summary>
        /// Sends no request. Start and an OK result are reported back to back, so listeners waiting
        /// for a folder sync finish at once.
        /// </summary>
        public virtual void SyncFolderMainPageAppeared(IAccount account, IProtocolNotification notification)
        {
            notification.OnSessionStart(account, SessionType.SYNC_FOLDERS, TriggerType.ApplicationOperation);
            notification.OnSessionResult(account, SessionType.SYNC_FOLDERS, new SessionResult() { ErrorCodes = ProtocolErrorCodes.OK },
                                         TriggerType.ApplicationOperation);
        }

        public virtual Task ContinueMainPageAppearedReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification,
                                                                      TriggerType triggerType)
        {
            // Makes the same start-then-OK report for receiving new mail, but runs it on the
            // thread pool and returns it as a task.
            return Task.Run(() =>
            {
                notification.OnSessionStart(account, SessionType.RECEIVE_NEW_MESSAGE, triggerType);
                notification.OnSessionResult(account, SessionType.RECEIVE_NEW_MESSAGE, new SessionResult() { ErrorCodes = ProtocolErrorCodes.OK }, triggerType);
            });
        }

        public virtual void SyncMainPagePullDown(IAccount account, IProtocolNotification notification)
        {
            ProtocolTaskManager.SyncFolder(account, notification, TriggerType.UserOperation);
        }

        public virtual async Task ContinueMainPagePullDownReceiveNewMessage(CommonDataStore dataStore, IAccount account,
                                                                            IProtocolNotification notification, TriggerType triggerType)
        {
            // With no target folders nothing is queued, and the notification receives no calls at
            // all.
            var syncTargetFolders = await GetSyncTargetFolder(dataStore);

            if (syncTargetFolders.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(account, syncTargetFolders, notification, triggerType);
            }
        }

        public virtual async Task SyncFolderAppeared(CommonDataStore dataStore, IFolder folder, IProtocolNotification notification)
        {
            // The account comes from the folder's AccountId rather than from the constructor. Only
            // the new-message task gets the notification; the server-to-client task gets none.
            var account = await dataStore.GetAccountAsync(folder.AccountId);
            ProtocolTaskManager.ReceiveNewMessage(account, new[] { folder }, notification, TriggerType.ApplicationOperation);
            ProtocolTaskManager.ServerToClient(account, new[] { folder }, null, TriggerType.ApplicationOperation);
        }

        public virtual void SyncFolderPulldown(IAccount account, IFolder folder, IProtocolNotification notification)
        {
            ProtocolTaskManager.ReceiveNewMessage(account, new[] { folder }, notification, TriggerType.UserOperation);
            ProtocolTaskManager.ServerToClient(account, new[] { folder }, null, TriggerType.UserOperation);
        }

        public virtual void SyncFolderNextMail()
        {
        }

        public virtual void SyncFilterAppeared()
        {
        }

        public virtual void SyncFilterPullDown(IProtocolNotification notification, CommonDataStore dataStore)
        {
            var syncFolders = TaskUtil.GetResult<IList<IFolder>>(() => dataStore.GetFolderListAsync(this.Account)).Where(f => f.FolderType == FolderType.Inbox || f.FolderType == FolderType.Sent || f.FolderType == FolderType.Trash || f.FolderType == FolderType.Drafts).ToList();
            // The notification is attached to the server-to-client task, not the new-message task.
            // With no target folders, a started session and a CANCEL result are reported instead,
            // so the caller's wait still ends.
            if (syncFolders.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(this.Account, syncFolders, null, TriggerType.UserOperation);
                ProtocolTaskManager.ServerToClient(this.Account, syncFolders, notification, TriggerType.UserOperation);
            }
            else
            {
                notification.OnSessionStart(this.Account, SessionType.RECEIVE_NEW_MESSAGE, TriggerType.UserOperation);
                notification.OnSessionResult(this.Account, SessionType.RECEIVE_NEW_MESSAGE,
                                             new SessionResult() { ErrorCodes = ProtocolErrorCodes.CANCEL }, TriggerType.UserOperation);
            }
        }

        public virtual void SyncFilterNextMail()
        {
        }

        public virtual void DailySync(CommonDataStore store)
        {
        }

        public virtual Behavior.IProtocolNotificationForSyncBehavior SyncFolderWhenAccountCreated(IAccount account,
                                                                                                  Behavior.IProtocolNotificationForSyncBehavior notification)
        {
            // The trigger is stored on the notification before the task is queued, so its
            // callbacks see the same ApplicationOperationWithoutNotification value the task is
            // given. The same object is returned to the caller.
            notification.TriggerType = TriggerType.ApplicationOperationWithoutNotification;
            ProtocolTaskManager.SyncFolder(account, notification, TriggerType.ApplicationOperationWithoutNotification);
            return notification;
        }

        public virtual async Task ReceiveNewMessageWhenAccountCreated(CommonDataStore dataStore, IAccount account,
                                                                      IProtocolNotification notification, TriggerType triggerType)
        {
            var syncTargetFolders = await GetSyncTargetFolder(dataStore);
            // Unlike the pull-down path, this queues the task even when the folder list is empty.
            ProtocolTaskManager.ReceiveNewMessage(account, syncTargetFolders, notification, triggerType);
        }

        public virtual Behavior.IProtocolNotificationForSyncBehavior SyncPushReceived(CommonDataStore dataStore, AutoReceiveParams param,
                                                                                     Behavior.IProtocolNotificationForSyncBehavior notification, TriggerType triggerType)
        {
            // Only Inbox folders are used. The ?. guards let a null folder list fall through to
            // returning the notification unchanged. The task is queued as ApplicationOperation
            // whatever triggerType is passed.
            var folders = TaskUtil.GetResult<IList<IFolder>>(async () => await dataStore.GetFolderListAsync(Account))?.Where(
                arg => arg.FolderType == FolderType.Inbox)?.ToList();

            if (folders != null && folders.Any())
            {
                ProtocolTaskManager.ReceiveNewMessage(Account, folders, notification, TriggerType.ApplicationOperation);
            }
            return notification;
        }

        public virtual string ConvertRemoteFolderNameFromFolderType(FolderType folderType)
        {
            // Only Drafts has a remote name here. Any other folder type throws ArgumentException,
            // so callers must pass Drafts or catch the exception.
            if (folderType == FolderType.Drafts)
                return "Draft";
            throw new ArgumentException();
        }

        public void GetMessageBody(IAccount account, IFolder folder, long messageId, IProtocolNotification notification, ProtocolTaskPriority? priority)
        {
            // The body fetch is always marked UserOperation. The priority, possibly null, is
            // passed through unchanged.
            ProtocolTaskManager.GetMessageBody(account, folder, messageId, notification, TriggerType.UserOperation, priority);
        }

        public void FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param,
                                       IProtocolNotification notification, ProtocolTaskPriority? priority)
        {
            ProtocolTaskManager.FetchBodyStructure(account, param, notification, TriggerType.UserOperation, priority);
        }

        public void ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, IProtocolNotification notification,
                                      TriggerType trigger, ProtocolTaskPriority? priority)
        {
            // Unlike the two methods above, this passes the caller's trigger type through
            // unchanged.
            ProtocolTaskManager.ReceiveAttachment(account, param, notification, trigger, priority);
        }
    }
}
