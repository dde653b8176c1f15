/*
 * Coordinates mail synchronization: each sync entry point creates a notification, records it in
 * one of two pending lists and hands it to the account's protocol action behavior, often on a
 * background task. The notifications call back when a session stage ends, which either swaps in
 * the next stage's notification through the Continue methods or removes the entry through the
 * Finish methods. Every change to a pending list publishes how many entries carry the
 * UserOperation trigger, so observers can tell whether user-started syncs are still running. Body,
 * structure and attachment requests pass through to three helper behaviors.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Reactive.Bindings.Extensions;
using Unity;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.Dependency;
using BelriVo.Core.Connectivity;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;

namespace BelriVo.Core.Behavior
{
    public class SyncBehavior : ISyncBehavior
    {
        #region Protected Members

        /// <summary>
        /// Passed to protocol actions and used for account and folder lookups; the parameterless
        /// constructor supplies a fresh CommonDataStore.
        /// </summary>
        protected CommonDataStore _dataStore { get; }

        #endregion

        #region Private Members

        /// <summary>
        /// New-message notifications whose sessions are still running. Every Add or Remove happens
        /// under a lock on this collection, and each change republishes the UserOperation count
        /// through the constructor's subscription.
        /// </summary>
        protected internal ObservableCollection<IProtocolNotificationForSyncBehavior> _newMessageNotifications { get; } = new ObservableCollection<IProtocolNotificationForSyncBehavior>();
        /// <summary>
        /// Old-message counterpart of the list above, locked on itself in the same way and feeding
        /// SyncOldMessageNotifications.
        /// </summary>
        protected internal ObservableCollection<IProtocolNotificationForSyncBehavior> _oldMessageNotifications { get; } = new ObservableCollection<IProtocolNotificationForSyncBehavior>();
        /// <summary>
        /// Hot subjects: subscribers get only values pushed after they subscribe, with no replay of
        /// the current count.
        /// </summary>
        private Subject<int> _syncNewMessageSubject { get; } = new Subject<int>();
        private Subject<int> _syncOldMessageSubject { get; } = new Subject<int>();
        /// <summary>
        /// Carries true when an old-message session ends with ProtocolErrorCodes.OK, false for any
        /// other error code.
        /// </summary>
        private Subject<bool> _syncOldMessageResultStatusSubject { get; } = new Subject<bool>();
        /// <summary>
        /// Pairs a folder with the period start the protocol chose for its old-message sync.
        /// </summary>
        private Subject<Tuple<IFolder, DateTime>> _determineOldMessageSyncPeriodSubject { get; } = new Subject<Tuple<IFolder, DateTime>>();
        /// <summary>
        /// Each SyncBehavior owns its own three helper instances and only forwards body, structure
        /// and attachment calls to them.
        /// </summary>
        private IReceiveAttachmentBehavior _attachmentBehavior { get; } = new ReceiveAttachmentBehavior();
        private IReceiveBodyStructureBehavior _bodyStructureBehavior { get; } = new ReceiveBodyStructureBehavior();
        private IGetMessageBodyBehavior _messageBodyBehavior { get; } = new GetMessageBodyBehavior();

        #endregion

        #region Properties

        public IObservable<int> SyncNewMessageNotifications
        {
            // AsObservable hides the subject, so consumers can subscribe but cannot push values
            // themselves.
            get { return _syncNewMessageSubject.AsObservable(); }
        }
        public IObservable<int> SyncOldMessageNotifications
        {
            get { return _syncOldMessageSubject.AsObservable(); }
        }
        public IObservable<bool> SyncOldMessageResultStatusNotifications
        {
            get { return _syncOldMessageResultStatusSubject.AsObservable(); }
        }
        public IObservable<Tuple<IFolder, DateTime>> DetermineOldMessageSyncPeriodNotification
        {
            get { return _determineOldMessageSyncPeriodSubject.AsObservable(); }
        }
        #endregion


        #region Constructors

        public SyncBehavior(CommonDataStore store)
        {
            _dataStore = store;
            // CollectionChanged is raised synchronously inside Add or Remove, which already run
            // under this lock on the same thread; the lock is reentrant, so the count is read
            // while no other thread can change the list. Example: one UserOperation and one
            // ApplicationOperation entry publish 1.
            _newMessageNotifications.CollectionChangedAsObservable().Subscribe(obj =>
            {
                lock (_newMessageNotifications)
                {
                    _syncNewMessageSubject.OnNext((_newMessageNotifications).Count(arg => TriggerType.UserOperation.Equals(arg.TriggerType)));
                }
            });

            _oldMessageNotifications.CollectionChangedAsObservable().Subscribe(obj =>
            {
                lock (_oldMessageNotifications)
                {
                    _syncOldMessageSubject.OnNext((_oldMessageNotifications).Count(arg => TriggerType.UserOperation.Equals(arg.TriggerType)));
                }
            });
        }

        public SyncBehavior() : this(new CommonDataStore()) { }

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks up the account's protocol through the container on every call, so
        /// IAccountBehaviorResolver must be registered with DependencyManager before any sync
        /// method runs.
        /// </summary>
        private IProtocolSyncActionBehavior GetSyncActionBehavior(IAccount account)
        {
            var protocol = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>().Resolve(account);
            return protocol.SyncActionBehavior;
        }

        #endregion

        #region Public Methods on ISyncBehavior

        /// <summary>
        ///  Send the "Initial" Command on the actual account.
        /// </summary> 
        /// <param name="account">Target account</param> 
        public virtual void DoInitialSync(IAccount account)
        {
            // Created with no trigger, so this first stage is never counted as a user-started
            // sync.
            var notification = new InitialSyncFinishNotification(this);
            // The protocol returns the notification to track, which need not be the one passed in;
            // on null nothing is added to the pending list.
            var newNotification = GetSyncActionBehavior(account).SyncFolderWhenAccountCreated(account, notification);
            if (newNotification == null)
            {
                return;
            }
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(newNotification);
            }
        }

        /// <summary>
        /// When Inbox is fetched by the Initial command during initial synchronization.
        /// </summary> 
        /// <param name="account">Target account</param> 
        public virtual void ContinueDoInitialSync(IAccount account, IProtocolNotificationForSyncBehavior prevNotification, TriggerType triggerType)
        {
            // Reuses the trigger reported by the finished initial stage.
            var nextNotification = new ReceiveNewMessageFinishNotification(this, triggerType);
            // Adding the next stage before removing the previous one keeps a user-triggered chain
            // visible throughout: if both are UserOperation, the published count goes 1, 2, 1
            // instead of 1, 0, 1.
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(nextNotification);
                _newMessageNotifications.Remove(prevNotification);
            }
            // The receive runs on a pool thread, so this method returns before any mail is
            // fetched; completion arrives through nextNotification.
            Task.Run(() => GetSyncActionBehavior(account).ReceiveNewMessageWhenAccountCreated(_dataStore, account, nextNotification, triggerType));
        }

        /// <summary>
        /// When the Main Page Appeared when app resume.
        /// </summary> 
        /// <param name="accountList">Target account List</param> 
        public virtual void CheckNewMessageOnMainPageAppeared(IList<IAccount> accountList)
        {
            // Each account gets its own notification, registered before the protocol call so that
            // a completion removing it cannot come before the Add and leave a stale entry.
            foreach (var account in accountList)
            {
                var nextNotification = new CheckMainPageAppearedSyncFinishNotification(this);
                lock (_newMessageNotifications)
                {
                    _newMessageNotifications.Add(nextNotification);
                }
                GetSyncActionBehavior(account).SyncFolderMainPageAppeared(account, nextNotification);
            }
        }

        /// <summary>
        /// When you manually PullDown on Main Page.
        /// </summary> 
        /// <param name="accountList">Target account List</param> 
        public virtual void CheckNewMessageOnMainPage(IList<IAccount> accountList)
        {
            foreach (var account in accountList)
            {
                // Same order as the appeared case: register first, then dispatch.
                var nextNotification = new CheckMainPagePulldownSyncFinishNotification(this);
                lock (_newMessageNotifications)
                {
                    _newMessageNotifications.Add(nextNotification);
                }
                GetSyncActionBehavior(account).SyncMainPagePullDown(account, nextNotification);
            }
        }

        /// <summary>
        /// When FINISH acquiring the latest mail.
        /// </summary> 
        /// <param name="account">Target account</param> 
        public void FinishNewMessageSyncOperation(IAccount account, IProtocolNotificationForSyncBehavior notification)
        {
            // Removing a notification that is not in the list changes nothing and raises no change
            // event, so no count is republished.
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Remove(notification);
            }
        }

        public void FinishOldMessageSyncOperation(IAccount account, IProtocolNotificationForSyncBehavior notification)
        {
            lock (_oldMessageNotifications)
            {
                _oldMessageNotifications.Remove(notification);
            }
        }
        #endregion

        public void NotifyOldMessageSyncPeriodDetermined(IFolder folder, DateTime determinedPeriodStart)
        {
            // Pushed synchronously to current subscribers on the caller's thread, outside any
            // lock.
            _determineOldMessageSyncPeriodSubject.OnNext(new Tuple<IFolder, DateTime>(folder, determinedPeriodStart));
        }
        #region Continue Methods on SyncBehavior
        public virtual void ContinueMainPageAppearedReceiveNewMessage(IAccount account, IProtocolNotificationForSyncBehavior prevNotification, TriggerType triggerType)
        {
            // The receive stage always uses ApplicationOperation, whatever trigger the main-page
            // check reported, so this follow-up is never counted as user-started; the original
            // trigger still goes to the protocol call.
            var nextNotification = new ReceiveNewMessageFinishNotification(this, TriggerType.ApplicationOperation);
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(nextNotification);
                _newMessageNotifications.Remove(prevNotification);
            }
            Task.Run(() => GetSyncActionBehavior(account).ContinueMainPageAppearedReceiveNewMessage(_dataStore, account, nextNotification, triggerType));
        }

        public virtual void ContinueMainPagePullDownReceiveNewMessage(IAccount account, IProtocolNotificationForSyncBehavior prevNotification, TriggerType triggerType)
        {
            // Unlike the appeared case, the pull-down receive keeps the incoming trigger, so a
            // user pull-down stays counted until its mail is received.
            var nextNotification = new ReceiveNewMessageFinishNotification(this, triggerType);
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(nextNotification);
                _newMessageNotifications.Remove(prevNotification);
            }
            Task.Run(() => GetSyncActionBehavior(account).ContinueMainPagePullDownReceiveNewMessage(_dataStore, account, nextNotification, triggerType));
        }
        #endregion

        #region Virtual Sync methods
        public virtual void SyncFolderAppeared(IFolder folder)
        {
            // Opening a folder is tracked as an application operation, not a user one.
            var notification = new ReceiveNewMessageFinishNotification(this, TriggerType.ApplicationOperation);
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(notification);
            }
            // The account is loaded from the folder's AccountId on the background task, so the
            // method returns before the lookup or sync begins.
            Task.Run(async () =>
            {
                var account = await _dataStore.GetAccountAsync(folder.AccountId);
                await GetSyncActionBehavior(account).SyncFolderAppeared(_dataStore, folder, notification);
            });

        }
        /// <summary>
        /// when manual refresh
        /// </summary> 
        /// <param name="account">Target account</param> 
        /// <param name="folder">Target folder</param> 
        public virtual void SyncFolderPulldown(IAccount account, IFolder folder)
        {
            // A manual refresh counts as user-started, so it raises SyncNewMessageNotifications by
            // one until its session result removes it.
            var notification = new ReceiveNewMessageFinishNotification(this, TriggerType.UserOperation);
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Add(notification);
            }
            GetSyncActionBehavior(account).SyncFolderPulldown(account, folder, notification);
        }

        public virtual void SyncOldMessage(IAccount account, IFolder folder, DateTime periodStartRequest, DateTime periodEndRequest)
        {
            // Its fixed UserOperation trigger makes each request count in
            // SyncOldMessageNotifications.
            var resultNotification = new ReceiveOldMessageFinishNotification(this);
            lock (_oldMessageNotifications)
            {
                _oldMessageNotifications.Add(resultNotification);
            }

            // Old-message fetches go to ProtocolTaskManager directly with a one-folder array, not
            // through the account's protocol action behavior.
            ProtocolTaskManager.ReceiveOldMessage(account, new[] { folder }, periodStartRequest, periodEndRequest, resultNotification, TriggerType.UserOperation);
        }

        public virtual void SyncOldMessageResultStatus(ISessionResult result)
        {
            _syncOldMessageResultStatusSubject.OnNext(ProtocolErrorCodes.OK == result.ErrorCodes);
        }

        public virtual void SyncFiltersMessage(IList<IAccount> accountList, CommonDataStore dataStore)
        {
            foreach (var account in accountList)
            {
                // One UserOperation notification per account; the data store given by the caller,
                // not _dataStore, is handed to the protocol.
                var notification = new ReceiveNewMessageFinishNotification(this, TriggerType.UserOperation);
                lock (_newMessageNotifications)
                {
                    _newMessageNotifications.Add(notification);
                }
                GetSyncActionBehavior(account).SyncFilterPullDown(notification, dataStore);
            }

        }

        public virtual void SyncFiltersOldMessage(IList<IAccount> accountList, DateTime periodStartRequest, DateTime periodEndRequest)
        {
            // Runs on a background task; each account's notification is added before its folder
            // list is awaited, so the progress count rises at once. Accounts are handled one after
            // another.
            Task.Run(async () =>
            {
                foreach (var account in accountList)
                {
                    var resultNotification = new ReceiveOldMessageFinishNotification(this);
                    lock (_oldMessageNotifications)
                    {
                        _oldMessageNotifications.Add(resultNotification);
                    }
                    // Trash and OldBox are left out of the request by GetSyncTargetFoldersAsync.
                    IList<IFolder> folders = await GetSyncTargetFoldersAsync(account);
                    ProtocolTaskManager.ReceiveOldMessage(account, folders, periodStartRequest, periodEndRequest, resultNotification, TriggerType.UserOperation);
                }
            });
        }

        public virtual void SyncPushReceived(IAccount account, AutoReceiveParams param, TriggerType triggerType, IProtocolNotificationForSyncBehavior syncResultNotification)
        {
            // The caller's notification is wrapped so it receives the session start and result
            // forwarded by ReceiveNewMessageFinishNotification.
            var nextNotification = new ReceiveNewMessageFinishNotification(this, TriggerType.ApplicationOperation, syncResultNotification);
            var nextAction = GetSyncActionBehavior(account).SyncPushReceived(_dataStore, param, nextNotification, triggerType);
            // Only the notification the protocol returns is tracked; when it returns null nothing
            // is added.
            if (nextAction != null)
            {
                lock (_newMessageNotifications)
                {
                    _newMessageNotifications.Add(nextAction);
                }
            }
        }

        #endregion

        #region Internal Methods on SyncBehavior
        /// <summary>
        /// When completing the acquisition of the latest mail.
        /// </summary> 
        /// <param name="result">Execution result</param> 
        public void FinishSyncNewMessageOperation(IProtocolNotificationForSyncBehavior notification, ISessionResult result)
        {
            // Called from ReceiveNewMessageFinishNotification when its session result arrives.
            lock (_newMessageNotifications)
            {
                _newMessageNotifications.Remove(notification);
            }
        }

        public void FinishSyncOldMessageOperation(IProtocolNotificationForSyncBehavior notification, ISessionResult result)
        {
            lock (_oldMessageNotifications)
            {
                _oldMessageNotifications.Remove(notification);
            }
        }

        /// <summary>
        /// Being virtual, this may be overridden; by default it returns every folder of the account
        /// except Trash and OldBox.
        /// </summary>
        public virtual async Task<IList<IFolder>> GetSyncTargetFoldersAsync(IAccount account)
        {
            var folderList = await _dataStore.GetFolderListAsync(account);

            //Exclude Trash and OldBox, it should not be updated with Sync operation
            return folderList.Where(arg => arg.FolderType != FolderType.Trash && arg.FolderType != FolderType.OldBox).ToList();
        }
        #endregion

        #region Public  Methods to direct access

        public void ClientToServer(IEnumerable<IAccount> accounts)
        {
            // The connectivity service is resolved again for each account and only schedules the
            // upload; nothing here waits for it.
            foreach (var account in accounts)
            {
                DependencyManager.Instance.Container.Resolve<IConnectivityService>().ScheduleClientToServer(account);
            }
        }

        public string ConvertRemoteFolderNameFromFolderType(IAccount account, FolderType folderType)
        {
            // The name depends on the account's protocol, resolved as in GetSyncActionBehavior.
            return GetSyncActionBehavior(account).ConvertRemoteFolderNameFromFolderType(folderType);
        }
        #endregion

        #region Public Methods on IMessageBodyBehavior

        /// <summary>
        /// This and the structure and attachment methods below are plain pass-throughs to the
        /// helper instances.
        /// </summary>
        public void GetMessageBody(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority)
        {
            _messageBodyBehavior.GetMessageBody(account, folder, message, priority);
        }

        public IObservable<bool> GetBodyLoadingObservable(IMessage message)
        {
            return _messageBodyBehavior.GetLoadingObservable(message);
        }

        #endregion

        #region Public Methods on IMessageStructureBehavior

        public void GetMessageStructure(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority)
        {
             _bodyStructureBehavior.ReceiveBodyStructure(account, folder, message, priority);
        }

        public IObservable<bool> GetStructureLoadingObservable(IMessage message)
        {
            return _bodyStructureBehavior.GetLoadingObservable(message);
        }

        #endregion

        #region Public Methods on IReceiveAttachmentBehavior
        public Task ReceiveAttachment(IAccount account, IMessage message, int index, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return _attachmentBehavior.ReceiveAttachment(account, message, index, trigger, priority);
        }

        public IObservable<bool> GetAttachmentObservable(IMessage message, int index)
        {
            return _attachmentBehavior.GetAttachmentObservable(message, index);
        }
        #endregion

        /// <summary>
        /// Downgrades every pending UserOperation new-message entry to ApplicationOperation; for
        /// example two user syncs become two application syncs.
        /// </summary>
        public void MakeNewMessageOperationToNonUserOperation()
        {
            var changed = false;
            lock (_newMessageNotifications)
            {
                foreach (var item in _newMessageNotifications)
                {
                    if (TriggerType.UserOperation.Equals(item.TriggerType))
                    {
                        item.TriggerType = TriggerType.ApplicationOperation;
                        changed = true;
                    }
                }
            }

            // Changing an item's property does not raise CollectionChanged, so the constructor's
            // subscription never fires here and the update is pushed by hand. After the loop no
            // entry is UserOperation, so 0 matches the real count.
            if (changed)
            {
                _syncNewMessageSubject.OnNext(0);
            }
        }
    }
}
