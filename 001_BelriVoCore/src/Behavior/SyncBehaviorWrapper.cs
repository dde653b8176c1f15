/*
 * Implements ISyncBehavior by forwarding every member to one SyncBehavior that is built only on
 * first use. The constructor stores only a factory in a Lazy field, and the first read of
 * Instance, through any property or method here, runs new SyncBehavior(); later reads return that
 * same object. No member adds logic of its own, so results, threading and errors are those of
 * SyncBehavior, except that its construction moves from the wrapper's creation to its first use.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
    /// <summary>
    /// SyncBehaiorのインスタンス生成をLazyで行うためのラッパークラス。
    /// 
    /// SyncBehavior.cs 内のreadonlyプロパティをstaticにして遅延実行させてもよかったが
    /// 独自のビヘイビアインスタンス管理方式に合わせた
    /// </summary>
    public class SyncBehaviorWrapper : ISyncBehavior {
        /// <summary>
        /// The default Lazy mode is thread-safe, so concurrent first reads still create just one
        /// SyncBehavior.
        /// </summary>
        private readonly Lazy<SyncBehavior> _instance;

        /// <summary>
        /// Reading this property forces construction; every forwarding member below goes through
        /// it.
        /// </summary>
        public SyncBehavior Instance {
            get { return _instance.Value; }
        }

        #region IBehaviorInterface
        /// <summary>
        /// Even subscribing to a notification stream constructs the SyncBehavior, since each of
        /// these getters reads Instance.
        /// </summary>
        public IObservable<int> SyncNewMessageNotifications {
            get {
                return Instance.SyncNewMessageNotifications;
            }
        }

        public IObservable<int> SyncOldMessageNotifications {
            get {
                return Instance.SyncOldMessageNotifications;
            }
        }

        public IObservable<bool> SyncOldMessageResultStatusNotifications {
            get {
                return Instance.SyncOldMessageResultStatusNotifications;
            }
        }

        public IObservable<Tuple<IFolder, DateTime>> DetermineOldMessageSyncPeriodNotification {
            get {
                return Instance.DetermineOldMessageSyncPeriodNotification;
            }
        }
        #endregion

        public SyncBehaviorWrapper() {
            // If new SyncBehavior() throws on first access, the default Lazy mode caches that
            // exception and rethrows it on every later read of Instance.
            _instance = new Lazy<SyncBehavior>(() => new SyncBehavior());
        }

        /// <summary>
        /// 初回ログイン時のフォルダ一覧などをサーバから受信する
        /// </summary>
        /// <param name="account"></param>
        public void DoInitialSync(IAccount account) {
            // Constructs the SyncBehavior on this call if nothing has touched Instance before.
            Instance.DoInitialSync(account);
        }

        public void CheckNewMessageOnMainPageAppeared(IList<IAccount> accountList) {
            Instance.CheckNewMessageOnMainPageAppeared(accountList);
        }

        public void CheckNewMessageOnMainPage(IList<IAccount> accountList) {
            Instance.CheckNewMessageOnMainPage(accountList);
        }

        public void SyncFolderAppeared(IFolder folder) {
            Instance.SyncFolderAppeared(folder);
        }

        /// <summary>
        /// メッセージ一覧を引っ張り下げ操作した時に一番新しいメッセージからDBにないメッセージをロードする
        /// </summary>
        /// <param name="account"></param>
        /// <param name="folder"></param>
        public void SyncFolderPulldown(IAccount account, IFolder folder) {
            Instance.SyncFolderPulldown(account, folder);
        }

        public void SyncOldMessage(IAccount account, IFolder folder, DateTime periodStartRequest, DateTime periodEndRequest) {
            Instance.SyncOldMessage(account, folder, periodStartRequest, periodEndRequest);
        }

        public void SyncFiltersMessage(IList<IAccount> accountList, CommonDataStore dataStore) {
            Instance.SyncFiltersMessage(accountList, dataStore);
        }

        public void SyncFiltersOldMessage(IList<IAccount> accountList, DateTime periodStartRequest, DateTime periodEndRequest) {
            Instance.SyncFiltersOldMessage(accountList, periodStartRequest, periodEndRequest);
        }

        public void SyncPushReceived(IAccount account, AutoReceiveParams param, TriggerType triggerType, IProtocolNotificationForSyncBehavior syncResultNotification) {
            Instance.SyncPushReceived(account, param, triggerType, syncResultNotification);
        }

        public void ClientToServer(IEnumerable<IAccount> accounts) {
            Instance.ClientToServer(accounts);
        }

        public string ConvertRemoteFolderNameFromFolderType(IAccount account, FolderType folerType) {
            return Instance.ConvertRemoteFolderNameFromFolderType(account, folerType);
        }

        public void GetMessageBody(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority) {
            Instance.GetMessageBody(account, folder, message, priority);
        }

        public IObservable<bool> GetBodyLoadingObservable(IMessage message) {
            return Instance.GetBodyLoadingObservable(message);
        }

        public void GetMessageStructure(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority) {
            Instance.GetMessageStructure(account, folder, message, priority);
        }

        public IObservable<bool> GetStructureLoadingObservable(IMessage message) {
            return Instance.GetStructureLoadingObservable(message);
        }

        /// <summary>
        /// The defaults live on this wrapper's signature, so callers that omit them get the
        /// UserOperation trigger and a null priority, and SyncBehavior receives them as explicit
        /// values.
        /// </summary>
        public Task ReceiveAttachment(IAccount account, IMessage message, int index, TriggerType trigger = TriggerType.UserOperation, ProtocolTaskPriority? priority = null) {
            return Instance.ReceiveAttachment(account, message, index, trigger, priority);
        }

        /// <summary>
        /// Returns whatever observable SyncBehavior gives; the wrapper adds no caching.
        /// </summary>
        public IObservable<bool> GetAttachmentObservable(IMessage message, int index) {
            return Instance.GetAttachmentObservable(message, index);
        }

        public void MakeNewMessageOperationToNonUserOperation() {
            Instance.MakeNewMessageOperationToNonUserOperation();
        }
    }
}
