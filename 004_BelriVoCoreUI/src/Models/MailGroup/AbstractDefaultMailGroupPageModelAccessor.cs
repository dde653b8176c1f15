/*
 * Serves as the shared base for mail-group page accessors. At construction it resolves the sync
 * behavior from the dependency container and subscribes to its four notification streams, passing
 * each item to an overridable Notify method that raises the matching public event. Subclasses
 * supply the title, the mail-group query, navigation parameters, and the async delete, read-status
 * and restore operations. The base adds synchronous wrappers for delete, move and mark read or
 * unread that call into those operations. Move, movable-folder and message-lookup members do
 * nothing or return empty lists until a subclass overrides them.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.UI.ProfileIcon;
using Prism.Navigation;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.AnalyticsService;

namespace BelriVo.Core.UI.Models.MailGroup
{
    public abstract class AbstractDefaultMailGroupPageModelAccessor : IMailGroupPageModelAccessor
    {
        #region property
        /// <summary>
        /// Set only in the constructor; subclasses use it to start folder and filter syncs.
        /// </summary>
        protected ISyncBehavior SyncBehavior { get; private set; }

        /// <summary>
        /// Each accessor starts with its own new CommonDataStore, and callers may replace it
        /// through the public setter.
        /// </summary>
        public CommonDataStore DataStore { get; set; } = new CommonDataStore();

        /// <summary>
        /// This and the two getter-only virtual properties below have no setter or initializer, so
        /// unless a subclass overrides them they read as 0, 0 and DateTime.MinValue.
        /// </summary>
        public virtual int FetchMessagesPeriodDays { get; }

        public virtual int SyncPeriod { get; }

        public virtual DateTime FetchOldMessagesThresholdDate { get; }
        #endregion

        #region const
        private const string LOG_TAG = "AbstractMailGroupPageModelAccessor";

        public const int UpdateFlagsUnit = 100;
        #endregion

        #region event
        /// <summary>
        /// Raised with the count carried by each SyncNewMessageNotifications item, through
        /// NotifyReceiveNewMessageAction.
        /// </summary>
        public event Action<int> ReceiveNewMessageSyncStateAction;

        public event Action<int> ReceiveOldMessageSyncStateAction;

        public event Action<bool> ReceiveOldMessageResultStatusAction;

        /// <summary>
        /// The constructor's subscription does not raise this event, because the default
        /// NotifyDetermineOldMessageSyncPeriodAction discards the value; it is raised only when a
        /// subclass calls CallDetermineOldMessageSyncPeriodAction.
        /// </summary>
        public event Action<DateTime> DetermineOldMessageSyncPeriodAction;
        #endregion

        #region field
        /// <summary>
        /// Holds the four sync subscriptions made in the constructor; disposing it stops
        /// notifications from reaching the events.
        /// </summary>
        protected CompositeDisposable Disposable { get; } = new CompositeDisposable();
        #endregion

        #region constructor

        public AbstractDefaultMailGroupPageModelAccessor()
        {
            // 初期化
            SyncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            // Each subscription calls a virtual Notify method rather than the event itself, so a
            // subclass override can filter or drop notifications; the period stream delivers its
            // folder and start date as a tuple.
            SyncBehavior.SyncNewMessageNotifications.Subscribe(arg =>
            {
                NotifyReceiveNewMessageAction(arg);
            }).AddTo(Disposable);
            SyncBehavior.SyncOldMessageNotifications.Subscribe(arg =>
            {
                NotifyReceiveOldMessageAction(arg);
            }).AddTo(Disposable);
            SyncBehavior.SyncOldMessageResultStatusNotifications.Subscribe(arg =>
            {
                NotifyReceiveOldMessageResultStatusAction(arg);
            }).AddTo(Disposable);
            SyncBehavior.DetermineOldMessageSyncPeriodNotification.Subscribe(arg =>
            {
                NotifyDetermineOldMessageSyncPeriodAction(arg.Item1, arg.Item2);
            }).AddTo(Disposable);
        }
        #endregion

        #region abstract method
        public abstract string Title { get; }

        public abstract bool IsRefreshEnabled { get; }

        public abstract string AnalyticsScreenName { get; }

        /// <summary>
        /// MailGroupから画面に表示するAbstractMailGroupItemModelを作る
        /// </summary>
        public abstract MailGroupItemModel FromMailGroup(IMailGroup mailGroup, IProfileIconProvider provider);

        /// <summary>
        /// MailGroupを取得する
        /// </summary>
        public abstract IObservable<IMailGroup> GetMailGroupRx(int request, CommonDataStore datastore, DateTime olderTo = default(DateTime));

        /// <summary>
        /// 画面表示時に新着Messageを受領する際の処理
        /// </summary>
        public abstract void ReceiveNewMessage();

        /// <summary>
        /// 過去Messageを受領する際の処理
        /// </summary>
        public abstract void ReceiveOldMessage(
            CommonDataStore dataStore,
            DateTime periodStartRequest, DateTime periodEndRequest);
        #endregion

        #region abstract method
        public abstract NavigationParameters GetNavigationParameter(MailGroupItemModel item);

        public abstract NavigationParameters SetComposerParameter(NavigationParameters parameter);

        /// <summary>
        /// メールグループ削除
        /// </summary>
        public abstract Task ExecuteDeleteMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items);

        /// <summary>
        /// 既読・未読状態変更
        /// </summary>
        public abstract Task ExecuteChangeReadStatusAsync(IList<MailGroupItemModel> items, bool newStatus);

        public abstract Task UpdateIsMailGroupModeAsync(bool isMailGroupMode);

        public abstract void RestoreFromTrashItems(IList<MailGroupItemModel> items);

        public abstract bool IsMailGroupMode { get; }

        public abstract Task<bool> IncludesSendingMessageAsync(MailGroupItemModel item);

        public abstract bool CanMoveToOtherFolder { get; }

        public abstract bool NeedReloadMailGroup(IList<IMessage> messages);
        #endregion


        #region method
        /// <summary>
        /// With no handlers attached, the null-conditional invoke drops the count without error.
        /// </summary>
        protected virtual void NotifyReceiveNewMessageAction(int count)
        {
            ReceiveNewMessageSyncStateAction?.Invoke(count);
        }

        protected virtual void NotifyReceiveOldMessageAction(int count)
        {
            ReceiveOldMessageSyncStateAction?.Invoke(count);
        }

        protected virtual void NotifyReceiveOldMessageResultStatusAction(bool result)
        {
            ReceiveOldMessageResultStatusAction?.Invoke(result);
        }

        protected void CallDetermineOldMessageSyncPeriodAction(DateTime dateTime)
        {
            DetermineOldMessageSyncPeriodAction?.Invoke(dateTime);
        }

        protected virtual void NotifyDetermineOldMessageSyncPeriodAction(IFolder folder, DateTime determinedPeriodStart)
        {
            // serviceには値を投げない
        }

        /// <summary>
        /// Synchronous entry point: ExecuteDeleteMailGroup creates a new AccountBehaviorResolver
        /// and starts ExecuteDeleteMailGroupAsync, then returns without awaiting the task.
        /// </summary>
        public void DeleteItems(IList<MailGroupItemModel> items)
        {
            ExecuteDeleteMailGroup(items);
        }

        protected virtual void ExecuteDeleteMailGroup(IList<MailGroupItemModel> items)
        {
            var resolver = new AccountBehaviorResolver();
            var task = ExecuteDeleteMailGroupAsync(resolver, items);
        }

        /// <summary>
        /// メールグループを転送
        /// </summary>
        public void MoveItems(IList<MailGroupItemModel> items, IFolder dstFolder)
        {
            ExecuteMoveMailGroup(items, dstFolder);
        }

        /// <summary>
        /// Same pattern as delete: a new resolver is created, the move task is started, and the
        /// method returns without awaiting it.
        /// </summary>
        protected virtual void ExecuteMoveMailGroup(IList<MailGroupItemModel> items, IFolder dstFolder)
        {
            var resolver = new AccountBehaviorResolver();
            var task = ExecuteMoveMailGroupAsync(resolver, items, dstFolder);
        }

        /// <summary>
        /// The default does nothing: the task runs an empty body and completes, so no messages move
        /// unless a subclass overrides this.
        /// </summary>
        public virtual Task ExecuteMoveMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items, IFolder dstFolder)
        {
            return Task.Run(() =>
            {
                // no operation.
            });
        }

        /// <summary>
        /// Both wrappers pass a fixed status to the subclass's ExecuteChangeReadStatusAsync: true
        /// here and false in MarkAsUnread.
        /// </summary>
        public async Task MarkAsRead(IList<MailGroupItemModel> items)
        {
            await ExecuteChangeReadStatusAsync(items, true);
        }

        public async Task MarkAsUnread(IList<MailGroupItemModel> items)
        {
            await ExecuteChangeReadStatusAsync(items, false);
        }

        /// <summary>
        /// Resolves from the container on every call instead of caching the result; subclasses may
        /// override it to supply another resolver.
        /// </summary>
        protected virtual IAnalyticsFolderNameResolver GetAnalyticsFolderNameResolver()
        {
            return DependencyManager.Instance.Container
                .Resolve<IAnalyticsFolderNameResolver>();
        }

        /// <summary>
        /// Unless overridden, this returns an empty list, so no move targets are offered.
        /// </summary>
        public virtual async Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync()
        {
            return await Task.FromResult(new List<Tuple<string, IFolder>>());
        }

        /// <summary>
        /// Unless overridden, this returns an empty list whatever items are passed.
        /// </summary>
        public virtual IList<IMessage> GetMessagesToMailGroup(IList<MailGroupItemModel> items)
        {
            return new List<IMessage>();
        }
        #endregion
    }
}
