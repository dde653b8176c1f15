/*
 * Keeps an observable list of mail groups for one mail list page in step with a local data store,
 * pages older groups in from that store and, through the accessor, from the server, and drives the
 * selection-mode menus and title. Initialize must run first: it stores the accessor and data
 * store, subscribes to store events and adds four sync delegates to the accessor before the first
 * local fetch. Store events end in RefreshMailGroup, which arms a one-second timer so that a burst
 * of changes ends in one RefreshMailGroupInternal pass that adds, replaces and removes items in
 * place. MailGroupItems is touched from the captured UI context and from thread-pool tasks, so
 * reads and writes of it take a lock on the collection itself. The loading and visibility flags
 * are derived reactively from that list and a few state properties.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Owns the item models in MailGroupItems: items that a refresh replaces or removes are
    /// disposed here, and the rest are disposed along with the page model.
    /// </summary>
    public class MailGroupPageModel : IMailGroupPageModel, IDisposable, IMultipleSelection
    {
        /// <summary>
        /// Tag passed to the stopwatch wrapper that times each debounced refresh.
        /// </summary>
        private const string LogTag = nameof(MailGroupPageModel);
        /// <summary>
        /// Page size for local reads. A fetch asks the store for this value times the page count,
        /// so 100 groups on the first page and 200 on the second.
        /// </summary>
        private const int MessageLoadSizeFromLocalValue = 100;
        /// <summary>
        /// Groups gathered by Buffer before one locked insert into MailGroupItems. A 100-group read
        /// is added in seven batches: six of 15 and one of 10.
        /// </summary>
        private const int MessageSubscribeBufferSizeValue = 15;
        /// <summary>
        /// Built once in the constructor, added to the accessor in InitializeAction and removed in
        /// Dispose. Removal only matches because the same instances are used both times.
        /// </summary>
        private readonly Action<int> _receiveNewMessageSyncStateAction;
        private readonly Action<DateTime> _determineOldMessageSyncPeriodAction;

        /// <summary>
        /// Not readonly because Observable.FromEvent in the constructor adds its own handler to
        /// these fields, replacing each with a combined delegate. InitializeAction then hands those
        /// combined delegates to the accessor, which is how the zipped subscription hears the
        /// accessor's calls. _receiveOldMessageResultStatusAction holds only that FromEvent
        /// handler.
        /// </summary>
        private Action<int> _receiveOldMessageSyncStateAction;
        private Action<bool> _receiveOldMessageResultStatusAction;

        /// <summary>
        /// DataStore からメールの一覧を取得する際、一度に取得する件数
        /// </summary>
        public virtual int MessageLoadSizeFromLocal => MessageLoadSizeFromLocalValue;

        public virtual int MessageSubscribeBufferSize => MessageSubscribeBufferSizeValue;

        /// <summary>
        /// Must be true for a successful server result to trigger the next older-message request.
        /// </summary>
        public bool IsPageAppeared { get; set; } = false;
        /// <summary>
        /// True once Initialize has stored an accessor; the internal constructor's pull-to-refresh
        /// rule reads it.
        /// </summary>
        public bool IsInitialized => Accessor != null;
        public bool IsAutoMoveToTrashMode { get; set; }
        /// <summary>
        /// Set by LoadMore. Until then, server result notifications are ignored.
        /// </summary>
        public bool IsReceiveOldMessageProcessing { get; set; } = false;
        public IMailGroupPageModelAccessor Accessor { get; set; }
        internal CommonDataStore DataStore { get; set; }
        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> PageTitle { get; } = new ReactiveProperty<string>();
        public virtual ReactiveProperty<string> TabTitle { get; } = new ReactiveProperty<string>(AppResources.MailGroupListPageTabTitle, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        public virtual ReactiveProperty<string> MessagesEmptyText { get; } = new ReactiveProperty<string>(Resources.AppResources.NoMessagesText, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        public virtual ReactiveProperty<string> LoadMoreOldMessagesText { get; } = new ReactiveProperty<string>(Resources.AppResources.LoadMoreOldMessages, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        public virtual ReactiveProperty<string> NoMoreOldMessagesText { get; } = new ReactiveProperty<string>(Resources.AppResources.LoadMoreOldMessagesNothing, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        public ObservableCollection<MailGroupItemModel> MailGroupItems { get; } = new ObservableCollection<MailGroupItemModel>();
        public ReactiveProperty<bool> IsRefreshing { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsPullToRefreshEnabled { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadingEmpty { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSelectionMode { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSearchConditionVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSelectAllIconVisible { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsRestoreFromTrashIconVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMoveToFolderMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMarkAsReadMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMarkAsUnreadMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSpamReportMenuVisible { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        public ReactiveProperty<bool> IsMessageEmptyTextVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadMoreButtonVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsNoMoreOldMessageTextVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLastItemVisible { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Count of full local pages held. It is raised before each read and lowered again when the
        /// read comes back short; for example 0 goes to 1, 80 groups come back, and it drops back
        /// to 0.
        /// </summary>
        public ReactiveProperty<int> AppendMailGroupsOffset { get; set; } = new ReactiveProperty<int>();
        /// <summary>
        /// Set when a local read returns fewer groups than requested. FetchMailGroupItems then
        /// stops reading, and LoadMore widens the server window instead. Initialize resets it.
        /// </summary>
        public ReactiveProperty<bool> IsFetchLocalMessagesAll { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        /// <summary>
        /// Set when the server sync window reaches the accessor's threshold date. ReceiveOldMessage
        /// then does nothing, and the no-more text replaces the load-more button.
        /// </summary>
        public ReactiveProperty<bool> IsFetchServerMessagesAll { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged);
        /// <summary>
        /// Guard flags against overlapping loads. FetchMailGroupItems sets the local flag and
        /// ReceiveOldMessage the server flag, and each is cleared by its own completion path; both
        /// feed the loading indicators.
        /// </summary>
        public ReactiveProperty<bool> IsLoadingFromLocal { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadingFromServer { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Whether older mail can be pulled from the server at all; InitializeBinding sets it to
        /// SyncPeriod &gt; 0.
        /// </summary>
        public ReactiveProperty<bool> IsRetrievePastMessagesFromServer { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// True while MailGroupItems holds any item, recomputed on each collection change. The
        /// visibility rules below split on it.
        /// </summary>
        private ReactiveProperty<bool> _isMailGroupExists { get; }
        /// <summary>
        /// One-second ticker used only to debounce refreshes. It runs only between RefreshMailGroup
        /// arming it and the tick that fires the refresh.
        /// </summary>
        private ReactiveTimer _timer { get; } = new ReactiveTimer(TimeSpan.FromSeconds(1));
        /// <summary>
        /// Oldest date the server syncs cover so far. Initialize sets it to now minus SyncPeriod
        /// days; after that it only moves earlier.
        /// </summary>
        protected DateTime LastSyncPeriodStart { get; set; }
        public IProfileIconProvider _iconProvider { get; }
        internal bool _disposed { get; set; }
        protected TaskFactory _taskFactory { get; set; }
        internal IDataStoreMessagingCenter _messagingCenter { get; }
        private CompositeDisposable _disposable = new CompositeDisposable();
        protected internal AccountManager AccountManager { get; set; } = new AccountManager();
        /// <summary>
        /// Ticks left before the debounced refresh fires. It is guarded by lock(this), shared with
        /// the timer callback.
        /// </summary>
        private int _timerCount { get; set; } = 0;

        /// <summary>
        /// Wires everything the page needs before Initialize: the sync delegates, the zipped
        /// old-message result stream, the derived visibility properties and the debounce timer. It
        /// must run on a thread with a SynchronizationContext, because
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException without
        /// one.
        /// </summary>
        public MailGroupPageModel(IProfileIconProvider iconProvider)
        {
            // Virtual so a derived class can supply another scheduler. The base captures the
            // current synchronization context, so all StartNew work in this class runs there.
            SetTaskFactory();
            _iconProvider = iconProvider;
            _messagingCenter = new DataStoreMessagingCenter();

            // The returned subscription is kept in _disposable, so the contact observer ends with
            // the page model.
            _iconProvider?.RegisterContactObserver().AddTo(_disposable);

            _receiveNewMessageSyncStateAction = (notificationCount) => OnReceiveNewMessageNotification(notificationCount);
            _receiveOldMessageSyncStateAction = (notificationCount) => OnReceiveOldMessageNotification(notificationCount);
            _determineOldMessageSyncPeriodAction = (determinedSyncPeriod) => OnDetermineOldMessageSyncPeriod(determinedSyncPeriod);
            IsReceiveOldMessageProcessing = false;

            // Pairs each zero-count old-message state (the server load has finished) with the next
            // result status, in order, and only then checks whether to ask for older mail. The
            // lambda was put in _receiveOldMessageSyncStateAction before FromEvent added its
            // handler. So a zero count clears IsLoadingFromServer before the zipped handler runs.
            Observable.FromEvent<int>(h => _receiveOldMessageSyncStateAction += h, h => _receiveOldMessageSyncStateAction -= h)
                .Where(count => count == 0)
                .Zip(Observable.FromEvent<bool>(h => _receiveOldMessageResultStatusAction += h, h => _receiveOldMessageResultStatusAction -= h), (c, r) => new { Result = r })
                .Subscribe(arg => OnReceiveOldMessageResultStatusNotification(arg.Result))
                .AddTo(_disposable);

            // The lock matches the writers of MailGroupItems, which add and remove items from
            // thread-pool tasks.
            _isMailGroupExists = MailGroupItems.ToCollectionChanged().Select(_ =>
            {
                lock (MailGroupItems)
                {
                    return MailGroupItems.Any();
                }
            }).ToReactiveProperty(false, ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.DistinctUntilChanged)
              .AddTo(_disposable);

            // CombineLatest yields nothing until every source has emitted, and the
            // collection-change source emits only when MailGroupItems changes. So these derived
            // flags keep their false starting value until the list first changes. After that,
            // IsLoading means a local or server load is running over a non-empty list.
            IsLoading = IsLoadingFromLocal.CombineLatest(IsLoadingFromServer, MailGroupItems.ToCollectionChanged().AsObservable(), _isMailGroupExists, (local, server, itemChanged, exists) => (local || server) && exists == true)
                                          .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                          .AddTo(_disposable);

            // Same inputs with the list empty: the indicator shown in place of the list.
            IsLoadingEmpty = IsLoadingFromLocal.CombineLatest(IsLoadingFromServer, MailGroupItems.ToCollectionChanged(), _isMailGroupExists, (local, server, itemChanged, exists) => (local || server) && exists == false)
                                               .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                               .AddTo(_disposable);

            // Shown once loading has settled, server retrieval is on and the sync window has
            // reached its threshold. The load-more button rule below is the same except that it
            // requires IsFetchServerMessagesAll to be false.
            IsNoMoreOldMessageTextVisible = IsLoading.CombineLatest(IsRetrievePastMessagesFromServer, IsFetchServerMessagesAll, MailGroupItems.ToCollectionChanged().AsObservable(), _isMailGroupExists, (loading, retrieve, fetch, itemChanged, exists) => loading == false && exists == true && retrieve == true && fetch == true)
                                                 .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                 .AddTo(_disposable);

            // The empty text shows only when no empty-list load is running and the list is empty.
            IsMessageEmptyTextVisible = IsLoadingEmpty.CombineLatest(MailGroupItems.ToCollectionChanged().AsObservable(), _isMailGroupExists, (loading, itemChanged, exists) => loading == false && exists == false)
                                                      .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                      .AddTo(_disposable);

            IsLoadMoreButtonVisible = IsLoading.CombineLatest(IsRetrievePastMessagesFromServer, IsFetchServerMessagesAll, MailGroupItems.ToCollectionChanged().AsObservable(), _isMailGroupExists, (loading, retrieve, fetch, itemChanged, exists) => loading == false && exists == true && retrieve == true && fetch == false)
                                               .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                               .AddTo(_disposable);

            // Load-more for an empty list, so older mail can still be requested when the local
            // store gave nothing.
            IsLoadMoreEmptyButtonVisible = IsLoadingEmpty.CombineLatest(IsRetrievePastMessagesFromServer, IsFetchServerMessagesAll, MailGroupItems.ToCollectionChanged().AsObservable(), _isMailGroupExists, (loading, retrieve, fetch, itemChanged, exists) => loading == false && exists == false && retrieve == true && fetch == false)
                                                    .ToReactiveProperty(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe)
                                                    .AddTo(_disposable);

            // Pull-to-refresh is off while selecting. It is also off before Initialize, because
            // Accessor is null then.
            IsSelectionMode.Subscribe(selection => IsPullToRefreshEnabled.Value = IsPullToRefreshEnabled.Value = (Accessor?.IsRefreshEnabled ?? false) && !selection)
                           .AddTo(_disposable);

            // Debounce. RefreshMailGroup sets _timerCount to 1 and starts the timer; the ticks
            // take it from 1 to 0 and from 0 to -1. The third tick sees -1 < 0, stops the timer
            // and runs the refresh, leaving -2. A RefreshMailGroup call while the count is 0 or -1
            // sets it back to 1, so a steady stream of store events keeps pushing the refresh
            // later.
            _timer.Subscribe((_) =>
            {
                lock (this)
                {
                    if (_timerCount-- < 0)
                    {
                        _timer.Stop();

                        // The refresh runs through the context-bound factory and is timed under
                        // LogTag; the tick itself only decides when.
                        _taskFactory.StartNew(() =>
                        {
                            return TaskUtil.SetStopwatchAsync(LogTag, "RefreshMailGroupInternal()", RefreshMailGroupInternal());
                        });
                    }
                }
            })
            .AddTo(_disposable);
        }

        /// <summary>
        /// Delegates to the main constructor with a NullProfileIconProvider.
        /// </summary>
        public MailGroupPageModel() : this(new NullProfileIconProvider())
        {
        }

        /// <summary>
        /// Takes an injected messaging center and sets up only the icon provider, the task factory
        /// and the pull-to-refresh rule. This path does not create the sync delegates, the zipped
        /// result stream, the derived visibility properties or the timer subscription.
        /// </summary>
        internal MailGroupPageModel(IDataStoreMessagingCenter messagingCenter)
        {
            _iconProvider = new NullProfileIconProvider();
            _messagingCenter = messagingCenter;

            _taskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
            _iconProvider?.RegisterContactObserver().AddTo(_disposable);

            IsSelectionMode.Subscribe((enabled) =>
            {
                // Selecting gives false. Not selecting gives the accessor's setting once
                // initialized, and true before that.
                IsPullToRefreshEnabled.Value = enabled ? !enabled : IsInitialized ? Accessor.IsRefreshEnabled : true;
            })
            .AddTo(_disposable);
        }

        protected virtual void SetTaskFactory()
        {
            _taskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Each store change is queued on the task factory, so its handler runs on the captured
        /// context; all four handlers can end in the same debounced refresh. Event types not listed
        /// are ignored, as is any event after disposal.
        /// </summary>
        public void HandleDataStoreEvent(DataStoreEventValue e)
        {
            if (_disposed)
            {
                return;
            }

            switch (e.EventType)
            {
                case DataStoreEventType.AddMessages:
                    _taskFactory.StartNew(() => AddMessages(e.Messages));
                    break;
                case DataStoreEventType.UpdateMessages:
                    _taskFactory.StartNew(() => UpdateMessages(e.Messages));
                    break;
                case DataStoreEventType.DeleteMessages:
                    _taskFactory.StartNew(() => RemoveMessages(e.MessageIds));
                    break;
                case DataStoreEventType.MoveMessages:
                    _taskFactory.StartNew(() => MoveMessages(e.Messages));
                    break;
            }
        }

        /// <summary>
        /// Passes a delegate for this method and instance. The one passed by OnUnsubscribe and
        /// Dispose compares equal to it, so removal can match.
        /// </summary>
        public void OnSubscribe()
        {
            _messagingCenter.Subscribe(HandleDataStoreEvent);
        }

        public void OnUnsubscribe()
        {
            _messagingCenter.Unsubscribe(HandleDataStoreEvent);
        }

        /// <summary>
        /// Reloads only when the accessor judges that the messages concern this list; otherwise
        /// nothing changes.
        /// </summary>
        public Task AddMessages(IList<IMessage> messages)
        {
            if (Accessor.NeedReloadMailGroup(messages))
            {
                return RefreshMailGroup();
            }

            return Task.CompletedTask;
        }

        public Task UpdateMessages(IList<IMessage> messages)
        {
            if (Accessor.NeedReloadMailGroup(messages))
            {
                return RefreshMailGroup();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletions and moves always trigger the debounced reload, without looking at the ids or
        /// messages given.
        /// </summary>
        public Task RemoveMessages(IList<long> messageIds)
        {
            return RefreshMailGroup();
        }

        public Task MoveMessages(IList<IMessage> messages)
        {
            return RefreshMailGroup();
        }

        /// <summary>
        /// Shows the refresh spinner while new-message sync reports pending work; a count of 0
        /// hides it.
        /// </summary>
        public virtual void OnReceiveNewMessageNotification(int notificationCount)
        {
            lock (IsRefreshing)
            {
                IsRefreshing.Value = notificationCount > 0;
            }
        }

        /// <summary>
        /// Ignored when server retrieval is off. Otherwise the server-loading flag follows the
        /// count, so 0 clears the flag that ReceiveOldMessage set.
        /// </summary>
        public virtual void OnReceiveOldMessageNotification(int notificationCount)
        {
            if (!IsRetrievePastMessagesFromServer.Value)
            {
                return;
            }

            lock (IsLoadingFromServer)
            {
                IsLoadingFromServer.Value = notificationCount > 0;
            }
        }

        /// <summary>
        /// Runs from the zipped stream after a server load finishes. It keeps paging older mail
        /// only if LoadMore has started the process, no server load is running, the result was a
        /// success and the page is visible.
        /// </summary>
        public virtual void OnReceiveOldMessageResultStatusNotification(bool result)
        {
            if (!IsReceiveOldMessageProcessing)
            {
                return;
            }

            lock (IsLoadingFromServer)
            {
                if (IsLoadingFromServer.Value)
                {
                    return;
                }
            }

            if (result && IsPageAppeared == true)
            {
                // Without the shift below, periodStart equals LastSyncPeriodStart.
                // ReceiveOldMessage then sends nothing, because it needs a strictly earlier start.
                var periodStart = LastSyncPeriodStart;
                if (IsFetchLocalMessagesAll.Value && IsLastItemVisible.Value)
                {
                    // ローカルにはもう本文検索可能なメールが残っていない状態で、
                    // かつリスト最後が表示されている状態だったので、
                    // サーバから新たに表示枠を取得する
                    periodStart = GetOffsetPeriodStart(periodStart);
                }

                ReceiveOldMessage(periodStart);
            }
        }

        /// <summary>
        /// Called with the sync start the accessor settled on; it can only move LastSyncPeriodStart
        /// earlier. For example, a start of now minus 30 days stays when told now minus 20, and
        /// becomes now minus 45 when told now minus 45.
        /// </summary>
        public virtual void OnDetermineOldMessageSyncPeriod(DateTime determinedSyncPeriod)
        {
            if (!IsRetrievePastMessagesFromServer.Value)
            {
                return;
            }

            if (determinedSyncPeriod.CompareTo(LastSyncPeriodStart) < 0)
            {
                LastSyncPeriodStart = determinedSyncPeriod;
            }

            // At or before the accessor's threshold date, the server side counts as fully fetched.
            if (LastSyncPeriodStart.CompareTo(Accessor.FetchOldMessagesThresholdDate) <= 0)
            {
                // これ以上サーバに取りに行くのをやめる
                IsFetchServerMessagesAll.Value = true;
            }
        }

        /// <summary>
        /// Must be called before any use that reaches Accessor. In order, it stores the references
        /// and titles, subscribes to store events, binds flags from the accessor, adds the sync
        /// delegates and sets the server window. With no data store, it stops after this wiring and
        /// loads nothing.
        /// </summary>
        public virtual Task Initialize(CommonDataStore dataStore, IMailGroupPageModelAccessor accessor)
        {
            Accessor = accessor;
            this.DataStore = dataStore;
            Title.Value = PageTitle.Value = accessor.Title;

            OnSubscribe();

            InitializeBinding();
            InitializeAction();

            // SyncPeriod 30 gives a window starting 30 days ago. SyncPeriod 0 gives now, and
            // InitializeBinding has set IsRetrievePastMessagesFromServer to false, so no server
            // paging happens.
            LastSyncPeriodStart = System.DateTime.Now.AddDays(-Accessor.SyncPeriod);

            if (this.DataStore == null)
            {
                return Task.CompletedTask;
            }

            // Cleared before the first fetch, so a repeated Initialize does not keep items or
            // paging state from the earlier accessor.
            lock (MailGroupItems)
            {
                MailGroupItems.Clear();
                AppendMailGroupsOffset.Value = 0;
                IsFetchLocalMessagesAll.Value = false;
            }

            // The returned task is StartNew's outer task. It completes once FetchMailGroupItems
            // has returned its own task, not when the local read ends.
            return _taskFactory.StartNew(() =>
            {
                return FetchMailGroupItems();
            });
        }

        /// <summary>
        /// Resets the flags from the accessor, so it needs Accessor to be stored first, as
        /// Initialize does.
        /// </summary>
        internal virtual void InitializeBinding()
        {
            IsMessageEmptyTextVisible.Value = false;

            Title.Value = PageTitle.Value = Accessor.Title;

            IsPullToRefreshEnabled.Value = Accessor.IsRefreshEnabled;

            IsRetrievePastMessagesFromServer.Value = Accessor.SyncPeriod > 0;
        }

        /// <summary>
        /// Adds the delegates built in the constructor; Dispose removes the same instances again.
        /// </summary>
        internal virtual void InitializeAction()
        {
            Accessor.ReceiveNewMessageSyncStateAction += _receiveNewMessageSyncStateAction;
            Accessor.ReceiveOldMessageSyncStateAction += _receiveOldMessageSyncStateAction;
            Accessor.ReceiveOldMessageResultStatusAction += _receiveOldMessageResultStatusAction;
            Accessor.DetermineOldMessageSyncPeriodAction += _determineOldMessageSyncPeriodAction;
        }

        /// <summary>
        /// Clamps the page count to at least 1 and writes the clamp back into
        /// AppendMailGroupsOffset, so a take is never zero.
        /// </summary>
        protected int GetMessagesOffset()
        {
            if (AppendMailGroupsOffset.Value <= 0)
            {
                AppendMailGroupsOffset.Value = 1;
            }

            return AppendMailGroupsOffset.Value;
        }

        public void ReceiveNewMessage()
        {
            Accessor.ReceiveNewMessage();
        }

        /// <summary>
        /// Loads the next local page, then asks the server for the next older window. Setting
        /// IsReceiveOldMessageProcessing lets later server results keep paging through
        /// OnReceiveOldMessageResultStatusNotification.
        /// </summary>
        public virtual void LoadMore()
        {
            IsReceiveOldMessageProcessing = true;

            // The async lambda makes StartNew yield a nested task, and that task is not kept.
            _taskFactory.StartNew(async () =>
            {
                await FetchMailGroupItems();

                var periodStart = LastSyncPeriodStart;
                if (IsFetchLocalMessagesAll.Value)
                {
                    // ローカルにはもう本文検索可能なメールが残っていない状態だったので、
                    // サーバから新たに表示枠を取得する
                    periodStart = GetOffsetPeriodStart(periodStart);
                }

                ReceiveOldMessage(periodStart);
            });
        }

        /// <summary>
        /// Sends a server request only when retrieval is on, the server is not exhausted,
        /// periodStart is strictly earlier than LastSyncPeriodStart and no server load is running.
        /// The loading flag is set under the lock before the call, so a second caller returns
        /// early; the zero-count state notification clears it. For example, LastSyncPeriodStart at
        /// now minus 30 days with FetchMessagesPeriodDays 7 requests the range from now minus 37
        /// days to now minus 30.
        /// </summary>
        public void ReceiveOldMessage(DateTime periodStart)
        {
            if (!IsRetrievePastMessagesFromServer.Value || IsFetchServerMessagesAll.Value)
            {
                return;
            }

            if (periodStart.CompareTo(LastSyncPeriodStart) < 0)
            {
                lock (IsLoadingFromServer)
                {
                    if (IsLoadingFromServer.Value)
                    {
                        return;
                    }
                    IsLoadingFromServer.Value = true;
                }

                Accessor.ReceiveOldMessage(DataStore, periodStart, LastSyncPeriodStart);
            }
        }

        /// <summary>
        /// Moves the start back by the accessor's fetch period in days.
        /// </summary>
        private DateTime GetOffsetPeriodStart(DateTime periodStart)
        {
            return periodStart.AddDays(-Accessor.FetchMessagesPeriodDays);
        }

        /// <summary>
        /// Public entry to the debounced refresh.
        /// </summary>
        public void Reload()
        {
            _taskFactory.StartNew(() =>
            {
                return RefreshMailGroup();
            });
        }

        /// <summary>
        /// Reads one more local page. The take grows with the page count, and only groups whose
        /// latest message's AddressHash is not yet listed are added. It does nothing once local
        /// mail is exhausted or while a local read is already running.
        /// </summary>
        public virtual Task FetchMailGroupItems()
        {
            lock (IsFetchLocalMessagesAll)
            {
                if (IsFetchLocalMessagesAll.Value)
                {
                    // これ以上メールが取れない場合
                    return Task.CompletedTask;
                }
            }

            // The check and the set share one lock, so two callers cannot both start a read.
            lock (IsLoadingFromLocal)
            {
                if (IsLoadingFromLocal.Value)
                {
                    return Task.CompletedTask;
                }
                IsLoadingFromLocal.Value = true;
            }

            return Task.Run(() =>
            {
                if (_disposed)
                {
                    return;
                }

                // Raised before the read. For example, going from 1 to 2 asks for 200 groups, and
                // any already listed are skipped by the hash check below.
                AppendMailGroupsOffset.Value++;
                Accessor.GetMailGroupRx(MessageLoadSizeFromLocal * GetMessagesOffset(), DataStore).Buffer(MessageSubscribeBufferSize).Subscribe((mailGroups) =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    lock (MailGroupItems)
                    {
                        foreach (var mailGroup in mailGroups)
                        {
                            // Deduplicates by address hash, so a group already shown is not added
                            // again when a wider take returns it.
                            if (!MailGroupItems.Any((arg) => arg.AddressHash == mailGroup.LatestMessage.AddressHash))
                            {
                                // 追加
                                MailGroupItems.Add(Accessor.FromMailGroup(mailGroup, _iconProvider));
                            }
                        }
                    }
                }, (error) =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    // On error, only the loading flag is cleared.
                    lock (IsLoadingFromLocal) { IsLoadingFromLocal.Value = false; }
                }, () =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    lock (IsLoadingFromLocal)
                    {
                        IsLoadingFromLocal.Value = false;
                    }

                    // A short read means the store has no more. For example, a page count of 2
                    // with 180 items is under 200, so the count drops back to 1 and further local
                    // reads stop.
                    lock (MailGroupItems)
                    {
                        if (MailGroupItems.Count < MessageLoadSizeFromLocal * AppendMailGroupsOffset.Value)
                        {
                            AppendMailGroupsOffset.Value--;
                            IsFetchLocalMessagesAll.Value = true;
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Only arms the debounce timer and returns at once; the reload itself runs in
        /// RefreshMailGroupInternal on the third tick. A countdown already at 1 is left alone.
        /// </summary>
        private Task RefreshMailGroup()
        {
            if (_disposed)
            {
                return Task.CompletedTask;
            }

            lock (this)
            {
                if (_timerCount <= 0)
                {
                    _timerCount = 1;
                    _timer.Start();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rereads groups and merges them by position into MailGroupItems, so bound views see adds,
        /// replacements and removals rather than a reset. It asks for one page beyond the current
        /// page count, or for the current item count if that is larger.
        /// </summary>
        internal Task RefreshMailGroupInternal()
        {
            return Task.Run(() =>
            {
                if (_disposed)
                {
                    return;
                }

                // For example, a page count of 1 with 100 shown becomes 2, so the take is 200.
                // With 103 groups in the store, three are appended, and the short-read check below
                // resets the count to 1 and marks local mail exhausted.
                AppendMailGroupsOffset.Value++;

                // 現在画面に表示されているデータ数以上の Take() を行う場合があるので注意。

                int take;
                lock (MailGroupItems)
                {
                    take = Math.Max(MessageLoadSizeFromLocal * GetMessagesOffset(), MailGroupItems.Count());
                }

                // ToEnumerable().ToList() blocks this thread-pool task until the stream completes,
                // so the merge works on a full snapshot taken outside the lock.
                var newMailGroups = Accessor.GetMailGroupRx(take, DataStore)
                                            .ToEnumerable()
                                            .ToList();

                if (_disposed)
                {
                    return;
                }

                lock (MailGroupItems)
                {
                    // データ追加
                    // レンジを絞り込んでインデックスアクセス可能なコレクションにして
                    // Foreach で回す
                    foreach (var mailGroup in newMailGroups.Skip(MailGroupItems.Count()))
                    {
                        MailGroupItems.Add(Accessor.FromMailGroup(mailGroup, _iconProvider));
                    }

                    // データ更新
                    // レンジを絞り込んでインデックスアクセス可能なコレクションにして
                    // Foreach で回す
                    foreach (var m in newMailGroups
                                      .Take(MailGroupItems.Count()) // 現在画面に項目がいくつ表示されているのか
                                      .Select((value, index) => new { value, index })
                                      .Where(v => MailGroupItemModelExtension.NeedUpdate(MailGroupItems[v.index], v.value)))
                    {
                        // The replacement keeps the old item's selection, so a refresh in
                        // selection mode keeps the marks. The old model is disposed once it has
                        // left the list.
                        var oldItem = MailGroupItems[m.index];
                        MailGroupItems[m.index] = Accessor.FromMailGroup(m.value, _iconProvider);
                        MailGroupItems[m.index].IsSelected.Value = oldItem.IsSelected.Value;

                        oldItem.Dispose();
                    }

                    // データ削除
                    // ToList() 後に画面上のデータを Remove するので操作のタイミングに注意すること
                    foreach (var item in MailGroupItems.Skip(newMailGroups.Count()).ToList())
                    {
                        // Each removed model is disposed, because the list owned it.
                        MailGroupItems.Remove(item);
                        item.Dispose();
                    }

                    // Same short-read rule as the local fetch.
                    if (MailGroupItems.Count < MessageLoadSizeFromLocal * AppendMailGroupsOffset.Value)
                    {
                        AppendMailGroupsOffset.Value--;
                        IsFetchLocalMessagesAll.Value = true;
                    }
                }
            });
        }

        public NavigationParameters GetNavigationParameter(MailGroupItemModel item)
        {
            return Accessor.GetNavigationParameter(item);
        }

        public NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            return Accessor.SetComposerParameter(parameter);
        }

        public void StartSelectionMode()
        {
            SetSelectionMode(true);
        }

        public void FinishSelectionMode()
        {
            SetSelectionMode(false);
        }

        /// <summary>
        /// Entering or leaving selection mode clears every item's selection first and then sets the
        /// menus. UpdateTitle runs last, so the count it shows is taken after the clear, which is 0
        /// when entering.
        /// </summary>
        internal void SetSelectionMode(bool enabled)
        {
            if (_disposed)
            {
                return;
            }

            IsSelectionMode.Value = enabled;

            lock (MailGroupItems)
            {
                foreach (var item in MailGroupItems)
                {
                    item.SetSelected(false);
                }
            }

            SetRestoreFromTrashIconVisible(enabled);
            // Move-to-folder appears only in selection mode and only if the accessor allows it; a
            // null accessor hides it.
            IsMoveToFolderMenuVisible.Value = enabled ? Accessor?.CanMoveToOtherFolder ?? false : false;
            IsMarkAsReadMenuVisible.Value = enabled;
            IsMarkAsUnreadMenuVisible.Value = enabled;

            UpdateTitle();
        }

        public void StartSetAutoMoveToTrashMode()
        {
            SetAutoMoveToTrashMode();
        }

        /// <summary>
        /// Virtual; the base always sets false.
        /// </summary>
        protected virtual void SetAutoMoveToTrashMode()
        {
            IsAutoMoveToTrashMode = false;
        }

        public bool IsGroupItemsExist()
        {
            lock (MailGroupItems)
            {
                return MailGroupItems.Any();
            }
        }

        public bool IsSelectedGroupItemsExist()
        {
            lock (MailGroupItems)
            {
                return MailGroupItems.Any(arg => arg.IsSelected.Value);
            }
        }

        /// <summary>
        /// Returns a copied list, so callers can iterate it after the lock is released and after
        /// selection is cleared.
        /// </summary>
        protected IList<MailGroupItemModel> GetSelectedItems()
        {
            lock (MailGroupItems)
            {
                return MailGroupItems.Where(arg => arg.IsSelected.Value).ToList();
            }
        }

        public async Task<bool> CanDeleteItemAsync(MailGroupItemModel item)
        {
            return !await Accessor.IncludesSendingMessageAsync(item);
        }

        /// <summary>
        /// Stops at the first selected item that includes a sending message. An empty selection
        /// yields true.
        /// </summary>
        public async Task<bool> CanDeleteSelectedItemsAsync()
        {
            var selectedItems = GetSelectedItems();
            foreach (var item in selectedItems)
            {
                if (!await CanDeleteItemAsync(item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The selected items are copied before FinishSelectionMode, because that call clears each
        /// item's selection.
        /// </summary>
        public void DeleteSelectedItems()
        {
            var items = GetSelectedItems();
            DeleteItems(items);
            FinishSelectionMode();
        }

        public void RestoreSelectedItems()
        {
            var items = GetSelectedItems();
            RestoreMailAsync(items);
            FinishSelectionMode();
        }

        public void MoveSelectedItems(IFolder dstFolder)
        {
            var items = GetSelectedItems();
            MoveItems(items, dstFolder);
            FinishSelectionMode();
        }

        public void UpdateTitle()
        {
            // For example, three selected items format MultipleSelectingTitle with 3. Outside
            // selection mode, the stored page title is restored.
            Title.Value = IsSelectionMode.Value ? string.Format(AppResources.MultipleSelectingTitle, GetSelectedItems().Count) : PageTitle.Value;
        }

        /// <summary>
        /// The base hides the restore icon in either mode; the method is virtual for pages that
        /// show it.
        /// </summary>
        protected virtual void SetRestoreFromTrashIconVisible(bool selectionModeEnabled)
        {
            IsRestoreFromTrashIconVisible.Value = false;
        }

        public void SelectAllItems()
        {
            SetSelectionAllItems(true);
        }

        public void UnselectAllItems()
        {
            SetSelectionAllItems(false);
        }

        public void SetSelectionAllItems(bool selected)
        {
            lock (MailGroupItems)
            {
                foreach (var item in MailGroupItems)
                {
                    item.SetSelected(selected);
                }
            }
        }

        public void DeleteItems(IList<MailGroupItemModel> items)
        {
            Accessor.DeleteItems(items);
        }

        public void RestoreMailAsync(IList<MailGroupItemModel> items)
        {
            Accessor.RestoreFromTrashItems(items);
        }

        public void MoveItems(IList<MailGroupItemModel> items, IFolder dstFolder)
        {
            Accessor.MoveItems(items, dstFolder);
        }

        /// <summary>
        /// The selection is copied and cleared before the await, so the page leaves selection mode
        /// at once. The confirmation shows after the accessor finishes.
        /// </summary>
        public async Task MarkAsReadAsync()
        {
            var items = GetSelectedItems();
            FinishSelectionMode();

            await Accessor.MarkAsRead(items);
            QLMessage.Show(AppResources.MarkAsReadMessage);
        }

        public async Task MarkAsUnreadAsync()
        {
            var items = GetSelectedItems();
            FinishSelectionMode();

            await Accessor.MarkAsUnread(items);
            QLMessage.Show(AppResources.MarkAsUnreadMessage);
        }

        /// <summary>
        /// Callers on the base type get NotSupportedException; only an override supplies spam
        /// reporting.
        /// </summary>
        public virtual Task<bool> SpamReportAsync()
        {
            throw new NotSupportedException("標準版ではサポートしない。");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeat calls return at once because _disposed is set first, and queued handlers, fetches
        /// and refreshes check that flag and return. Managed cleanup runs only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                // The timer is stopped, not disposed: a tick already under way on the thread pool
                // would reach its disposed subject and end the process. Its subscription goes
                // with _disposable.
                _timer.Stop();
                // Stops new store events before the subscriptions and items are torn down.
                _messagingCenter.Unsubscribe(HandleDataStoreEvent);

                _disposable.Dispose();

                // Accessor is null if Initialize never ran, and then there are no delegates to
                // remove.
                if (Accessor != null)
                {
                    Accessor.ReceiveNewMessageSyncStateAction -= _receiveNewMessageSyncStateAction;
                    Accessor.ReceiveOldMessageSyncStateAction -= _receiveOldMessageSyncStateAction;
                    Accessor.ReceiveOldMessageResultStatusAction -= _receiveOldMessageResultStatusAction;
                    Accessor.DetermineOldMessageSyncPeriodAction -= _determineOldMessageSyncPeriodAction;
                }

                // Items still in the list are owned here and are disposed with the page.
                lock (MailGroupItems)
                {
                    foreach (var item in MailGroupItems)
                    {
                        item.Dispose();
                    }
                }
            }
        }

        public bool IsDisposed()
        {
            return _disposed;
        }

        /// <summary>
        /// Runs Dispose(false), which only sets _disposed.
        /// </summary>
        ~MailGroupPageModel()
        {
            Dispose(false);
        }
    }
}
