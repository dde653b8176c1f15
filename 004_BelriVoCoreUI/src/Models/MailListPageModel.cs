/*
 * Keeps a newest-first list of mail items for one page and derives the page's loading, empty and
 * load-more visibility flags from a few source flags and from whether the list has items.
 * Initialize binds an accessor and a data store, hooks callbacks into the accessor and starts a
 * local read on the supplied scheduler. LoadMore and the accessor callbacks then extend the list
 * from the local store and ask the accessor for older mail from the server. Data store events are
 * queued on one chained task and applied to the list as adds, updates, moves and removals. The
 * item collection and its id set are shared across threads under lock(this), while each loading
 * flag is guarded by locking that property object.
 */
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.Utility;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Derived classes adjust load sizes, texts, trash mode, the restore icon, spam reporting and
    /// junk reporting through the virtual members. Every public method other than the constructors,
    /// HandleDataStoreEvent, IsMailItemsExist and IsDisposed assumes that Initialize has already
    /// supplied Accessor.
    /// </summary>
    public class MailListPageModel : IMailListPageModel, IDisposable, IMultipleSelection
    {
        private const string LogTag = "MailListPageModel";
        /// <summary>
        /// Messages per local page. A local read asks for this value times AppendMessagesOffset, so
        /// an offset of 3 asks for 300 messages.
        /// </summary>
        private const int MessageLoadSizeFromLocalValue = 100;
        /// <summary>
        /// Local reads hand messages over in batches of this size, and each batch is added under a
        /// single lock.
        /// </summary>
        private const int MessageSubscribeBufferSizeValue = 15;
        /// <summary>
        /// Number of flag containers sent to the data store in each update call made by
        /// ChangeFlagStatusAsync.
        /// </summary>
        private const int UpdateFlagsUnit = 100;

        /// <summary>
        /// These delegates are attached to the accessor in InitializeAction and detached in
        /// DisposeItems. Keeping the instances in fields lets exactly the same delegates be removed
        /// later.
        /// </summary>
        private readonly Action _reloadModelAction;
        private readonly Action<int> _receiveNewMessageSyncStateAction;
        private readonly Action<DateTime> _determineOldMessageSyncPeriodAction;
        /// <summary>
        /// These two delegates are not readonly because the Zip in the constructor adds handlers to
        /// them. The accessor therefore receives a combined delegate. For the sync-state action,
        /// one call runs both OnReceiveOldMessageNotification and the Zip source.
        /// </summary>
        private Action<int> _receiveOldMessageSyncStateAction;
        private Action<bool> _receiveOldMessageResultStatusAction;


        /// <summary>
        /// Task.Delay receives this value as milliseconds, so 20 * 1000 waits 20 seconds before
        /// FetchTimeOutTaskAsync looks at the list.
        /// </summary>
        internal int FetchItemsTimeOutSecounds = 20 * 1000;

        /// <summary>
        /// Holds the derived properties, the subscriptions and, after Initialize, the accessor. All
        /// of them are released together in Dispose.
        /// </summary>
        protected CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// OnSubscribe and OnUnsubscribe use this to connect data store events to
        /// HandleDataStoreEvent.
        /// </summary>
        private DataStoreMessagingCenter _messagingCenter { get; } = new DataStoreMessagingCenter();
        /// <summary>
        /// When local mail is exhausted, a successful server result pushes the next period further
        /// back only while this is true.
        /// </summary>
        public ReactiveProperty<bool> IsLastItemVisible { get; set; } = new ReactiveProperty<bool>();

        public virtual int MessageLoadSizeFromLocal => MessageLoadSizeFromLocalValue;

        public virtual int MessageSubscribeBufferSize => MessageSubscribeBufferSizeValue;

        /// <summary>
        /// Counts the local pages requested so far. Each fetch raises it by one before reading, and
        /// it drops back by one when the read is cancelled or returns less than a full window.
        /// </summary>
        public ReactiveProperty<int> AppendMessagesOffset { get; set; } = new ReactiveProperty<int>(0, ReactivePropertyMode.Default);
        /// <summary>
        /// Becomes true when a local read returns fewer items than it asked for. LoadMore then
        /// moves the next server period back by FetchMessagesPeriodDays.
        /// </summary>
        public ReactiveProperty<bool> IsFetchLocalMessagesAll { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);

        /// <summary>
        /// OnReceiveOldMessageResultStatusNotification asks for the next older period only while
        /// this is true.
        /// </summary>
        public bool IsPageAppeared { get; set; }

        public bool IsAutoMoveToTrashMode { get; set; }

        /// <summary>
        /// Also serves as the lock object and the in-progress mark for local reads, so only one
        /// fetch or reload runs at a time. A second caller either returns at once or marks a
        /// pending reload.
        /// </summary>
        public ReactiveProperty<bool> IsLoadingFromLocal { get; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        /// <summary>
        /// Set once the sync period reaches the accessor's threshold, or when Initialize is told
        /// there is no more old mail. From then on ReceiveOldMessage does nothing.
        /// </summary>
        public ReactiveProperty<bool> IsFetchServerMessagesAll { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        /// <summary>
        /// Also serves as the lock object. ReceiveOldMessage sets it, and an old-message sync count
        /// of zero clears it.
        /// </summary>
        public ReactiveProperty<bool> IsLoadingFromServer { get; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        /// <summary>
        /// LoadMore sets this to true. Until it does, old-message result notifications are ignored.
        /// </summary>
        public bool IsReceiveOldMessageProcessing { get; set; }

        protected AccountManager AccountManager { get; }

        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> PageTitle { get; } = new ReactiveProperty<string>();
        public virtual ReactiveProperty<string> TabTitle { get; } = new ReactiveProperty<string>(AppResources.MailListPageTabTitle, ReactivePropertyMode.Default);
        /// <summary>
        /// Ordered newest first by TicksOfMilliSecond. Read and change it only under lock(this),
        /// and keep _addedMessageIds holding exactly the ids it contains.
        /// </summary>
        public ObservableCollection<MailItemModel> MailItems { get; } = new ObservableCollection<MailItemModel>();
        public ReactiveProperty<bool> IsRefreshing { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// The constructor replaces this initializer instance with a property computed from the
        /// loading flags and from item existence. The same happens to IsLoadingEmpty,
        /// IsNoMoreOldMessageTextVisible, IsMessageEmptyTextVisible, IsLoadMoreButtonVisible and
        /// IsLoadMoreEmptyButtonVisible.
        /// </summary>
        public ReactiveProperty<bool> IsLoading { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadingEmpty { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSearchResult { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMessageEmptyTextVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadMoreButtonVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsNoMoreOldMessageTextVisible { get; } = new ReactiveProperty<bool>();
        public virtual ReactiveProperty<string> MessagesEmptyText { get; } = new ReactiveProperty<string>(AppResources.NoMessagesText, ReactivePropertyMode.Default);

        public virtual ReactiveProperty<string> LoadMoreOldMessagesText { get; } = new ReactiveProperty<string>(AppResources.LoadMoreOldMessages, ReactivePropertyMode.Default);

        public virtual ReactiveProperty<string> NoMoreOldMessagesText { get; } = new ReactiveProperty<string>(AppResources.LoadMoreOldMessagesNothing, ReactivePropertyMode.Default);

        public ReactiveProperty<bool> IsSelectionMode { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsRestoreFromTrashIconVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMoveToFolderMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMarkAsReadMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsMarkAsUnreadMenuVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSpamReportMenuVisible { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        public ReactiveProperty<string> FilterName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> SearchConditionText { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> IsMailListToolbarItemVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSearchResultToolbarItemVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSaveMailIconVisible { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsSelectAllIconVisible { get; set; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        public ReactiveProperty<bool> IsPullToRefreshEnabled { get; set; } = new ReactiveProperty<bool>();
        /// <summary>
        /// InitializeBinding sets this to true when the accessor's SyncPeriod is above zero. While
        /// it is false, every server old-message path returns early.
        /// </summary>
        public ReactiveProperty<bool> IsRetrievePastMessagesFromServer { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsShowFlagToSelectedItemVisible { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// Runs the initial fetch, LoadMore and Reload work on the scheduler passed to the
        /// constructor.
        /// </summary>
        public TaskFactory _taskFactory { get; }
        public IMailListPageModelAccessor Accessor { get; set; }
        public CommonDataStore DataStore { get; set; }
        public IProfileIconProvider _iconProvider { get; }

        /// <summary>
        /// SetAccountList fills this in the background, and AddMailItem and UpdateOneMailItem pass
        /// it to MailItemModel.FromMessage.
        /// </summary>
        private List<IAccount> _accountList { get; } = new List<IAccount>();

        /// <summary>
        /// The tail of a chain of continuations. It starts as an empty task, and each
        /// DispatchContinueWith appends to it, so data store changes are applied one at a time in
        /// the order they arrive.
        /// </summary>
        private Task _task = Task.Factory.StartNew(() => { });
        /// <summary>
        /// AddMailItem uses this set to skip ids already listed, RemoveMailItem uses it to ignore
        /// unknown ids, and a reload uses it to tell updates apart from new messages.
        /// </summary>
        internal HashSet<long> _addedMessageIds { get; } = new HashSet<long>();

        /// <summary>
        /// Recomputed under lock(this) on every collection change. It feeds all the derived
        /// visibility flags.
        /// </summary>
        private ReactiveProperty<bool> _isMailItemsExists { get; }
        /// <summary>
        /// The earliest date the server side is known to cover. Initialize sets it, and only
        /// OnDetermineOldMessageSyncPeriod moves it, and only to an earlier date.
        /// </summary>
        protected DateTime LastSyncPeriodStart { get; set; }
        internal bool _disposed { get; set; }

        /// <summary>A reload asked for while one runs: it is made once that one ends, whose store read may be older than the change.</summary>
        private bool _reloadAgain;

        /// <summary>
        /// Uses TaskScheduler.FromCurrentSynchronizationContext, which throws
        /// InvalidOperationException when the current thread has no synchronization context.
        /// Construct this model on a thread that has one, or pass a scheduler.
        /// </summary>
        public MailListPageModel()
            : this(new AccountManager(), new NullProfileIconProvider(), TaskScheduler.FromCurrentSynchronizationContext())
        {
        }

        public MailListPageModel(IProfileIconProvider provider)
            : this(new AccountManager(), provider, TaskScheduler.FromCurrentSynchronizationContext())
        {
        }

        protected internal MailListPageModel(TaskScheduler taskScheduler)
            : this(new AccountManager(), new NullProfileIconProvider(), taskScheduler)
        {
        }

        protected internal MailListPageModel(AccountManager accountManager, IProfileIconProvider provider)
            : this(accountManager, provider, TaskScheduler.FromCurrentSynchronizationContext())
        {
        }

        /// <summary>
        /// The other constructors all delegate here. The Zip subscription is made before Initialize
        /// runs, so the combined delegates already include its handlers when InitializeAction
        /// passes them to the accessor.
        /// </summary>
        protected internal MailListPageModel(AccountManager accountManager, IProfileIconProvider provider, TaskScheduler taskScheduler)
        {
            AccountManager = accountManager;
            _iconProvider = provider;
            // The lambdas call the virtual handlers, so overrides in derived classes take effect.
            _reloadModelAction = () => { Reload(); };
            _receiveNewMessageSyncStateAction = (notificationCount) => { OnReceiveNewMessageNotification(notificationCount); };
            _receiveOldMessageSyncStateAction = (notificationCount) => { OnReceiveOldMessageNotification(notificationCount); };
            _determineOldMessageSyncPeriodAction = (determinedSyncPeriod) => { OnDetermineOldMessageSyncPeriod(determinedSyncPeriod); };

            IsReceiveOldMessageProcessing = false;
            _taskFactory = new TaskFactory(taskScheduler);

            // Zip pairs the n-th zero count from the old-message sync state with the n-th result
            // status, and fires only once both have arrived. For example, counts 3, 1, 0 followed
            // by a result of true produce one call with true, and a result that arrives first
            // waits for its zero count.
            Observable
               .Zip(
                   Observable.FromEvent<int>(handler => { _receiveOldMessageSyncStateAction += handler; }, handler => { _receiveOldMessageSyncStateAction -= handler; })
                       .Where(count => count == 0),
                   Observable.FromEvent<bool>(handler => { _receiveOldMessageResultStatusAction += handler; }, handler => { _receiveOldMessageResultStatusAction -= handler; }),
                   (count, result) => new { Result = result }
                )
                .Subscribe(arg => OnReceiveOldMessageResultStatusNotification(arg.Result))
                .AddTo(_disposable);


            // Any() runs under lock(this) because background reads add to MailItems.
            _isMailItemsExists = MailItems
                .ToCollectionChanged()
                .Select((arg) => { lock (this) { return MailItems.Any(); } })
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            // True while a local or server load is running and the list already has items. For
            // example, local true, server false and exists true give true, while the same load
            // with an empty list makes IsLoadingEmpty true instead.
            IsLoading = IsLoadingFromLocal
                .CombineLatest(IsLoadingFromServer, _isMailItemsExists, (local, server, exists) => (local | server) & exists)
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            IsLoadingEmpty = IsLoadingFromLocal
                .CombineLatest(IsLoadingFromServer, _isMailItemsExists, (local, server, exists) => (local | server) && !exists)
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            // Shown when nothing is loading, items exist, server retrieval is on and the server
            // has nothing older. It is the counterpart of IsLoadMoreButtonVisible, which requires
            // the server not to be exhausted.
            IsNoMoreOldMessageTextVisible = IsLoading.CombineLatest(
                IsRetrievePastMessagesFromServer,
                IsFetchServerMessagesAll,
                _isMailItemsExists,
                (loading, retrieve, fetch, exists) => (!loading) & exists & retrieve & fetch
            )
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            // IsLoadingEmpty is (local | server) && !exists, so this reduces to an empty list with
            // no load running.
            IsMessageEmptyTextVisible = IsLoadingEmpty.CombineLatest(
                _isMailItemsExists,
                (loading, exists) => !loading && !exists
            )
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            IsLoadMoreButtonVisible = IsLoading.CombineLatest(
                IsRetrievePastMessagesFromServer,
                IsFetchServerMessagesAll,
                _isMailItemsExists,
                (loading, retrieve, fetch, exists) => (!loading) & exists & retrieve && !fetch
                )
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            // The empty-list form of the load-more button. It needs no load running, an empty
            // list, retrieval on and the server not exhausted.
            IsLoadMoreEmptyButtonVisible = IsLoadingEmpty.CombineLatest(
                IsRetrievePastMessagesFromServer,
                IsFetchServerMessagesAll,
                _isMailItemsExists,
                (loading, retrieve, fetch, exists) => (!loading && !exists) & retrieve && !fetch
                )
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(_disposable);

            // Starting toolbar state: the normal toolbar is shown and the search-result toolbar is
            // hidden.
            IsSearchResult.Value = false;
            IsSearchResultToolbarItemVisible.Value = false;

            IsMailListToolbarItemVisible.Value = true;

            IsShowFlagToSelectedItemVisible.Value = false;

            // ReactiveProperty's default mode raises the current value on subscribe. During
            // construction Accessor is still null, so this first sets false, and InitializeBinding
            // later overwrites it from the accessor.
            IsSelectionMode
                .Subscribe(selection =>
                {
                    IsPullToRefreshEnabled.Value = (Accessor?.IsRefreshEnabled ?? false) && !selection;
                })
                .AddTo(_disposable);
        }

        /// <summary>
        /// Tells the accessor first and synchronously, then queues the list change on the dispatch
        /// chain without waiting for it. A null event or an unknown type falls into the default
        /// case.
        /// </summary>
        public void HandleDataStoreEvent(DataStoreEventValue e)
        {
            if (_disposed) { return; }

            switch (e?.EventType)
            {
                case DataStoreEventType.AddMessages:
                    Accessor?.NotifyAddMessages(DataStore, e.Messages);
                    AddMailItemsAsync(e.Messages);
                    break;
                case DataStoreEventType.DeleteMessages:
                    Accessor?.NotifyDeleteMessages(e.MessageIds);
                    RemoveMailItemsAsync(e.MessageIds);
                    break;
                case DataStoreEventType.UpdateMessages:
                    Accessor?.NotifyUpdateMessages(DataStore, e.Messages);
                    UpdateMailItemsAsync(e.Messages);
                    break;
                case DataStoreEventType.MoveMessages:
                    Accessor?.NotifyMoveMessages(DataStore, e.Messages);
                    MoveMailItemsAsync(e.Messages);
                    break;
                default:
                    //Nothing to do.
                    break;

            }
        }

        /// <summary>
        /// 新着メール受信通知ハンドラ
        /// </summary>
        /// <param name="notificationCount"></param>
        public virtual void OnReceiveNewMessageNotification(int notificationCount)
        {
            // The refresh indicator stays on while the accessor reports a positive count of
            // new-message syncs.
            lock (IsRefreshing)
            {
                IsRefreshing.Value = (notificationCount > 0);
            }
        }

        /// <summary>
        /// 過去メール受信通知ハンドラ
        /// </summary>
        /// <param name="notificationCount"></param>
        public virtual void OnReceiveOldMessageNotification(int notificationCount)
        {
            if (!IsRetrievePastMessagesFromServer.Value) { return; }

            lock (IsLoadingFromServer)
            {
                IsLoadingFromServer.Value = (notificationCount > 0);
            }
        }

        /// <summary>
        /// 過去メール受信結果通知ハンドラ
        /// </summary>
        /// <param name="result"></param>
        public virtual void OnReceiveOldMessageResultStatusNotification(bool result)
        {
            if (!IsReceiveOldMessageProcessing) { return; }

            lock (IsLoadingFromServer)
            {
                if (IsLoadingFromServer.Value) { return; }
            }

            if (result && IsPageAppeared)
            {
                var nextPeriod = GetNextPeriodStart();
                if (IsFetchLocalMessagesAll.Value && IsLastItemVisible.Value)
                {
                    nextPeriod = GetOffsetPeriodStart(nextPeriod);
                }
                ReceiveOldMessage(nextPeriod);
            }
        }

        /// <summary>
        /// 同期期間確定通知ハンドラ
        /// </summary>
        /// <param name="determinedSyncPeriod"></param>
        public virtual void OnDetermineOldMessageSyncPeriod(DateTime determinedSyncPeriod)
        {
            if (!IsRetrievePastMessagesFromServer.Value) { return; }

            if (determinedSyncPeriod.CompareTo(LastSyncPeriodStart) < 0)
            {
                LastSyncPeriodStart = determinedSyncPeriod;
            }

            if (LastSyncPeriodStart.CompareTo(Accessor.FetchOldMessagesThresholdDate) <= 0)
            {
                IsFetchServerMessagesAll.Value = true;
            }
        }

        /// <summary>
        /// Accessor and DataStore must be set before InitializeBinding and InitializeAction,
        /// because both read Accessor. StartNew with a Task-returning delegate yields a task that
        /// ends once FetchMailItems has returned its task. That is not when the read ends.
        /// </summary>
        public virtual Task Initialize(CommonDataStore dataStore, IMailListPageModelAccessor accessor, bool isNoMoreOldMessage)
        {
            Accessor = accessor;
            DataStore = dataStore;
            _disposable.Add(Accessor);
            InitializeBinding();
            InitializeAction();

            // Midnight UTC today minus SyncPeriod days. For example, a SyncPeriod of 30 gives the
            // UTC date 30 days before today.
            LastSyncPeriodStart = DateTime.UtcNow.Date.AddDays(-Accessor.SyncPeriod);

            // With no data store, bindings and callbacks are set up but nothing is read.
            if (DataStore == null) { return Task.CompletedTask; }

            lock (this)
            {
                // Both collections are cleared together so that the duplicate check matches the
                // list.
                MailItems.Clear();
                _addedMessageIds.Clear();
            }

            SetAccountList();
            if (isNoMoreOldMessage) { IsFetchServerMessagesAll.Value = true; }

            return _taskFactory.StartNew(() =>
                {
                    return FetchMailItems(); /* 命令発行だけをおこなって、Wait はしない*/
                });
        }

        /// <summary>
        /// Copies the accessor's texts and settings into the bindable properties. A SyncPeriod of 0
        /// turns off every server old-message path.
        /// </summary>
        internal virtual void InitializeBinding()
        {
            SearchConditionText.Value = Accessor.SearchConditionText;
            FilterName.Value = Accessor.FilterName;
            Title.Value = PageTitle.Value = Accessor.Title;
            IsPullToRefreshEnabled.Value = Accessor.IsRefreshEnabled;
            IsRetrievePastMessagesFromServer.Value = Accessor.SyncPeriod > 0;
        }

        /// <summary>
        /// Adds the delegate fields to the accessor's actions. DisposeItems removes the same
        /// instances.
        /// </summary>
        internal virtual void InitializeAction()
        {
            Accessor.ReceiveNewMessageSyncStateAction += _receiveNewMessageSyncStateAction;
            Accessor.ReceiveOldMessageSyncStateAction += _receiveOldMessageSyncStateAction;
            Accessor.ReceiveOldMessageResultStatusAction += _receiveOldMessageResultStatusAction;
            Accessor.DetermineOldMessageSyncPeriodAction += _determineOldMessageSyncPeriodAction;
            Accessor.ReloadModelAction += _reloadModelAction;
        }

        /// <summary>
        /// Raises a zero or negative offset to 1, so a read never asks for zero messages. For
        /// example, an offset of 0 becomes 1 and the read asks for 100.
        /// </summary>
        internal int GetMessagesOffset()
        {
            if (AppendMessagesOffset.Value <= 0) { AppendMessagesOffset.Value = 1; }
            return AppendMessagesOffset.Value;
        }

        public void ReceiveNewMessage() => Accessor.ReceiveNewMessage(DataStore);

        /// <summary>
        /// Runs on the model's scheduler. It waits for FetchMailItems, which finishes as soon as
        /// either the local read task or its timeout task completes, and then asks the server for
        /// the next older period. If local mail is exhausted, the period starts
        /// FetchMessagesPeriodDays earlier.
        /// </summary>
        public virtual void LoadMore()
        {
            IsReceiveOldMessageProcessing = true;

            _taskFactory.StartNew(async () =>
            {
                await FetchMailItems(); /* 命令発行だけをおこなって、Wait はしない*/
                var nextPeriod = GetNextPeriodStart();
                if (IsFetchLocalMessagesAll.Value)
                {
                    nextPeriod = GetOffsetPeriodStart(nextPeriod);
                }
                ReceiveOldMessage(nextPeriod);
            });
        }

        /// <summary>
        /// Sends a request only when periodStart is earlier than LastSyncPeriodStart.
        /// IsLoadingFromServer is tested and set under its own lock, so only one request is in
        /// flight at a time. An old-message sync count of zero clears the flag again.
        /// </summary>
        public void ReceiveOldMessage(DateTime periodStart)
        {
            if (!IsRetrievePastMessagesFromServer.Value || IsFetchServerMessagesAll.Value) { return; }

            if (periodStart.CompareTo(LastSyncPeriodStart) < 0)
            {
                lock (IsLoadingFromServer)
                {
                    if (IsLoadingFromServer.Value) { return; }
                    IsLoadingFromServer.Value = true;
                }
                Accessor.ReceiveOldMessage(DataStore, periodStart, LastSyncPeriodStart);
            }
        }

        /// <summary>
        /// The last item is the oldest, because the list is newest first. Its UTC date is used when
        /// it is earlier than LastSyncPeriodStart. For example, with a start of day D and a last
        /// item at 15:00 UTC on D minus 3, the result is midnight of D minus 3.
        /// </summary>
        protected DateTime GetNextPeriodStart()
        {
            var dateOfLastItem = default(DateTime?);
            lock (this)
            {
                var lastItem = MailItems.LastOrDefault();
                if (lastItem != null)
                {
                    dateOfLastItem = DateTimeUtil.ConvertUnixTimeToDateTimeOffset(lastItem.TicksOfMilliSecond, TimeZoneInfo.Utc).UtcDateTime.Date;
                }
            }

            var nextPeriodStart = LastSyncPeriodStart;
            if (dateOfLastItem.HasValue && DateTime.Compare(dateOfLastItem.Value, LastSyncPeriodStart) < 0)
            {
                nextPeriodStart = dateOfLastItem.Value;
            }

            return nextPeriodStart;
        }

        /// <summary>
        /// Moves the start back by the accessor's FetchMessagesPeriodDays. For example, a value of
        /// 7 gives a date one week earlier.
        /// </summary>
        internal DateTime GetOffsetPeriodStart(DateTime periodStart)
        {
            return periodStart.AddDays(-Accessor.FetchMessagesPeriodDays);
        }

        /// <summary>
        /// Queues ReloadMailItemsAsync on the model's scheduler and does not wait for it.
        /// Overlapping calls are folded into one follow-up reload through _reloadAgain.
        /// </summary>
        public virtual void Reload()
        {
            _taskFactory.StartNew(() =>
                {
                    return ReloadMailItemsAsync();
                }
            );
        }

        /*
         * メールを取得する
         */
        private Task FetchMessageTaskAsync(CancellationTokenSource tokenSource)
        {
            return Task.Run(() =>
            {
                AppendMessagesOffset.Value++;
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var messageIds = new HashSet<long>();
                lock (this)
                {
                    foreach (var item in MailItems)
                    {
                        messageIds.Add(item.MessageId);
                    }
                }

                Accessor.GetMessagesRx(DataStore, MessageLoadSizeFromLocal * GetMessagesOffset(), messageIds)
                        .Buffer(MessageSubscribeBufferSize)
                        .Subscribe(messages =>
                        {
                            if (_disposed || tokenSource.IsCancellationRequested) { return; }

                            lock (this)
                            {
                                foreach (var message in messages)
                                {
                                    AddMailItem(message);
                                }
                            }
                        },
                            error =>
                            {
                                if (_disposed) { return; }

                                tokenSource.Cancel();

                                lock (IsLoadingFromLocal)
                                {
                                    IsLoadingFromLocal.Value = false;
                                }
                            },
                        () =>
                        {
                            if (_disposed) { return; }

                            if (tokenSource.IsCancellationRequested)
                            {
                                AppendMessagesOffset.Value--;
                            }
                            else
                            {
                                tokenSource.Cancel();

                                lock (IsLoadingFromLocal)
                                {
                                    IsLoadingFromLocal.Value = false;
                                }

                                lock (this)
                                {
                                    if (MailItems.Count < (MessageLoadSizeFromLocal * AppendMessagesOffset.Value))
                                    {
                                        AppendMessagesOffset.Value--;
                                        IsFetchLocalMessagesAll.Value = true;
                                    }
                                }
                            }
                        });

            });
        }

        /// <summary>
        /// Sets the local-loading flag under its lock. If a load is already running, it returns two
        /// completed tasks so the caller finishes at once. The item count is taken before the read
        /// so that the timeout can tell whether anything arrived.
        /// </summary>
        internal (Task, Task) FetchMailItemsInternal()
        {
            lock (IsLoadingFromLocal)
            {
                if (IsLoadingFromLocal.Value)
                {
                    return (Task.CompletedTask, Task.CompletedTask);
                }
                IsLoadingFromLocal.Value = true;
            }

            int count = 0;
            lock (this)
            {
                count = MailItems.Count;
            }

            var tokenSource = new CancellationTokenSource();
            var timeOutProc = FetchTimeOutTaskAsync(tokenSource, count);

            return (FetchMessageTaskAsync(tokenSource), timeOutProc);
        }

        /// <summary>
        /// WhenAny does not fault even when the task that finishes first has failed or thrown, so
        /// this task always completes normally.
        /// </summary>
        public virtual Task FetchMailItems()
        {
            var task = FetchMailItemsInternal();
            return Task.WhenAny(task.Item1, task.Item2);
        }

        /// <summary>
        /// Runs after the delay. If the list was empty at the start, it throws. If the read has
        /// already completed or failed, the token is cancelled and it throws. If the count changed,
        /// it returns because items arrived. Only a list that stayed the same size, for example
        /// still 100 items after 20 seconds, clears the loading flag and shows the load-more
        /// button.
        /// </summary>
        internal Task FetchTimeOutTaskAsync(CancellationTokenSource source, int count)
        {
            // When timeout, item count is unchanged.
            return Task.Delay(FetchItemsTimeOutSecounds)
                       .ContinueWith((_) =>
                            {
                                if (_disposed) { return; }

                                if(count == 0)
                                {
                                    throw new OperationCanceledException();
                                }

                                source.Token.ThrowIfCancellationRequested();
                                lock (this)
                                {
                                    if (MailItems.Count != count)
                                    {
                                        return;
                                    }
                                }
                                lock (IsLoadingFromLocal)
                                {

                                    IsLoadingFromLocal.Value = false;
                                }

                                lock (IsLoadMoreButtonVisible)
                                {
                                    IsLoadMoreButtonVisible.Value = true;
                                }
                            });
        }

        /*
         * メールを再読み込みする
         */
        public virtual Task ReloadMailItemsAsync()
        {
            lock (IsLoadingFromLocal)
            {
                if (IsLoadingFromLocal.Value)
                {
                    _reloadAgain = true;
                    return Task.CompletedTask;
                }
                IsLoadingFromLocal.Value = true;
                _reloadAgain = false;
            }

            return Task.Run(() =>
            {
                if (_disposed) { return; }

                // When local mail is exhausted, the window is widened by one page, and completion
                // narrows it again if the result is still short. For example, an offset of 1 with
                // 60 items asks for 200, gets 60, and returns to 1.
                if (IsFetchLocalMessagesAll.Value)
                {
                    AppendMessagesOffset.Value++;
                }

                var messageIds = new List<long>();
                // Clears the accessor's cache before the read.
                Accessor.ClearCache();
                Accessor.GetMessagesRx(DataStore, MessageLoadSizeFromLocal * GetMessagesOffset(), new HashSet<long>())
                        .Buffer(MessageSubscribeBufferSize)
                        .Subscribe((messages) =>
                        {
                            if (_disposed) { return; }

                            messageIds.AddRange(messages.Select((arg) => arg.MessageId));


                            lock (this)
                            {
                                var updatedMessages = messages.Where(arg => _addedMessageIds.Contains(arg.MessageId)).ToList();
                                var newMessages = messages.Where(arg => !_addedMessageIds.Contains(arg.MessageId)).ToList();
                                foreach (var message in updatedMessages)
                                {
                                    UpdateOneMailItem(message);
                                }
                                foreach (var message in newMessages)
                                {
                                    AddMailItem(message);
                                }
                            }
                        },
                        error =>
                        {
                            if (_disposed) { return; }
                            lock (IsLoadingFromLocal)
                            {
                                IsLoadingFromLocal.Value = false;
                            }
                        },
                        () =>
                        {
                            if (_disposed) { return; }
                            lock (this)
                            {
                                if (MailItems.Count < (MessageLoadSizeFromLocal * AppendMessagesOffset.Value))
                                {
                                    AppendMessagesOffset.Value--;
                                    IsFetchLocalMessagesAll.Value = true;
                                }
                                // Ids that the reread did not return are removed through the
                                // dispatch chain, so they are removed after any data store changes
                                // already queued.
                                var willDeleteMessageIds = MailItems.Where(arg => !messageIds.Contains(arg.MessageId)).Select(arg => arg.MessageId).ToList();
                                RemoveMailItemsAsync(willDeleteMessageIds)
                                .ContinueWith((arg) => { lock (IsLoadingFromLocal) { IsLoadingFromLocal.Value = false; } if (_reloadAgain) { ReloadMailItemsAsync(); } });
                            }
                        });
            });

        }

        /// <summary>
        /// Appends the action to _task under lock(this), so the actions run one after another in
        /// call order. ContinueWith runs even after an earlier link has faulted, so one failing
        /// action does not stop the ones after it. Actions reached after Dispose are skipped.
        /// </summary>
        private Task DispatchContinueWith(Action action)
        {
            lock (this)
            {
                _task = _task.ContinueWith((_) =>
                   {
                       if (_disposed) { return; }
                       action();
                   });
                return _task;
            }
        }

        /// <summary>
        /// Only messages for which Accessor.HasMessage returns true are added. AddMailItem skips
        /// ids that are already listed.
        /// </summary>
        public Task AddMailItemsAsync(IList<IMessage> targetMessages)
        {
            return DispatchContinueWith(() =>
            {
                foreach (var message in targetMessages)
                {
                    if (Accessor.HasMessage(DataStore, message))
                    {
                        AddMailItem(message);
                    }
                }
            });
        }

        /// <summary>
        /// A changed date or changed attachment or status icon replaces the whole item and disposes
        /// the old one. Otherwise only the reactive values that differ are written. When the date
        /// changed, the list is sorted newest first to find the item's new index. For example, an
        /// item at index 5 that becomes the newest moves from 5 to 0.
        /// </summary>
        internal void UpdateOneMailItem(IMessage message)
        {
            lock (this)
            {
                var oldObject = MailItems.Select((value, index) => new { value, index }).FirstOrDefault(arg => arg.value.MessageId == message.MessageId);

                if (oldObject == null) { return; }

                var oldItem = MailItems[oldObject.index];

                if (oldItem.MessageId != message.MessageId
                    || oldItem.TicksOfMilliSecond != message.Date
                    || !new IconImageInfo(message.GetAttachmentIcon()).Equals(oldItem.AttachmentIcon)
                    || !new IconImageInfo(message.GetMessageStatusIcon()).Equals(oldItem.StatusIcon))
                {
                    // If preview content unchanged, property raised is nothing.
                    MailItems[oldObject.index] = MailItemModel.FromMessage(message, _iconProvider, _accountList);
                    oldItem.Dispose();
                }
                else
                {
                    if (MailItems[oldObject.index].IsDisposed())
                    {
                        return;
                    }

                    if (oldItem.Read.Value != message.Read)
                    {
                        MailItems[oldObject.index].Read.Value = message.Read;
                    }
                    if (oldItem.Flagged.Value != message.Flag)
                    {
                        MailItems[oldObject.index].Flagged.Value = message.Flag;
                    }

                    var bodyPreview = MessageUtility.FormatBodyPreview(message.BodyPreview);
                    if (oldItem.BodyPreview.Value != bodyPreview)
                    {
                        MailItems[oldObject.index].BodyPreview.Value = bodyPreview;
                    }
                    var isHtmlMail = (message.ContentType == ContentType.TEXT_HTML);
                    if (oldItem.IsHtmlMail.Value != isHtmlMail)
                    {
                        MailItems[oldObject.index].IsHtmlMail.Value = isHtmlMail;
                    }
                    if (MailItems[oldObject.index].IsSelected.Value != oldItem.IsSelected.Value)
                    {
                        MailItems[oldObject.index].IsSelected.Value = oldItem.IsSelected.Value;
                    }
                    MailItems[oldObject.index].IsBodyReceived = message.IsBodyReceived;
                    MailItems[oldObject.index].IsAttachmentReceived = message.Attachment.All(attachment => attachment.IsReceived);
                }

                if (oldObject.value.TicksOfMilliSecond != message.Date)
                {
                    var newIndex = MailItems.ToList().OrderByDescending(arg => arg.TicksOfMilliSecond)
                        .Select((value, index) => new { value, index })
                        .FirstOrDefault(arg => arg.value.MessageId == message.MessageId);

                    if (newIndex != null && newIndex.index != oldObject.index)
                    {
                        MailItems.Move(oldObject.index, newIndex.index);
                    }
                }
            }
        }

        /// <summary>
        /// Messages that the accessor no longer matches are collected and removed in one call at
        /// the end. The others are added when not listed and updated when listed. The set of listed
        /// ids is rebuilt for each message, so additions made earlier in the loop are seen.
        /// </summary>
        public Task UpdateMailItemsAsync(IList<IMessage> targetMessages)
        {
            return DispatchContinueWith(() =>
            {
                var deleteMessageIds = new List<long>();
                foreach (var message in targetMessages)
                {
                    if (!Accessor.HasMessage(DataStore, message))
                    {
                        deleteMessageIds.Add(message.MessageId);
                    }
                    else
                    {
                        HashSet<long> addedMessageIds;
                        lock (this)
                        {
                            addedMessageIds = new HashSet<long>(
                                MailItems.Select(arg => arg.MessageId)
                            );
                        }
                        if (!addedMessageIds.Contains(message.MessageId))
                        {
                            AddMailItem(message);
                        }
                        else
                        {
                            UpdateOneMailItem(message);
                        }
                    }
                }
                RemoveMailItem(deleteMessageIds);
            });
        }

        /// <summary>
        /// Each id is removed on its own. Ids that are not listed are ignored.
        /// </summary>
        public Task RemoveMailItemsAsync(IList<long> targetMessagesIds)
        {
            return DispatchContinueWith(() =>
            {
                foreach (var id in targetMessagesIds)
                {
                    RemoveMailItem(id);
                }
            });
        }

        /// <summary>
        /// A moved message stays or is added when Accessor.HasMessage still returns true for it.
        /// Otherwise it is removed.
        /// </summary>
        public Task MoveMailItemsAsync(IList<IMessage> targetMessages)
        {
            return DispatchContinueWith(() =>
            {
                foreach (var message in targetMessages)
                {
                    if (!Accessor.HasMessage(DataStore, message))
                    {
                        RemoveMailItem(message.MessageId);
                    }
                    else
                    {
                        AddMailItem(message);
                    }
                }
            });
        }

        /// <summary>
        /// メール一覧アイテムの追加（DataStoreのイベントに含まれているか依存しているがよくない）
        /// </summary>
        /// <param name="message"></param>
        internal void AddMailItem(IMessage message)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            lock (this)
            {
                if (_addedMessageIds.Contains(message.MessageId))
                {
                    return;
                }

                var nextItem = MailItems.Select((value, index) => new { value, index })
                    .FirstOrDefault(arg => arg.value.TicksOfMilliSecond < message.Date);

                var item = MailItemModel.FromMessage(message, _iconProvider, _accountList);

                if (nextItem == null)
                {
                    MailItems.Add(item);
                    _addedMessageIds.Add(message.MessageId);

                    stopwatch.Stop();
                    return;
                }

                MailItems.Insert(nextItem.index, item);
                _addedMessageIds.Add(message.MessageId);
            }

            stopwatch.Stop();
        }

        /// <summary>
        /// Keeps only the ids that are listed and returns when none remain. The matching items are
        /// copied to an array first, because removing from MailItems while enumerating it would
        /// throw. Each removed item is disposed.
        /// </summary>
        internal void RemoveMailItem(IList<long> messageIds)
        {
            lock (this)
            {
                var set = new HashSet<long>(messageIds.Where(arg => _addedMessageIds.Contains(arg)));
                if (set.IsEmpty()) { return; }

                foreach (var item in MailItems.Where(arg => set.Contains(arg.MessageId)).ToArray())
                {
                    MailItems.Remove(item);
                    _addedMessageIds.Remove(item.MessageId);
                    item.Dispose();
                }
            }
        }

        internal void RemoveMailItem(long messageId)
        {
            RemoveMailItem(new[] { messageId });
        }

        /// <summary>
        /// Returns null whenever GetNavigationParameter does, for example for message id -1.
        /// </summary>
        public virtual NavigationParameters GetComposerForEditParameter(MailItemModel item, MailComposerType type)
        {
            var parameter = GetNavigationParameter(item);
            if (parameter == null) { return null; }

            return parameter.SetMailComposerType(type);
        }

        /// <summary>
        /// Message id -1 yields null. The parameters carry a snapshot of the current list and the
        /// accessor. The account dictionary is read by blocking on its task, and the dictionary
        /// indexer throws KeyNotFoundException if the item's account id is not in it.
        /// </summary>
        public virtual NavigationParameters GetNavigationParameter(MailItemModel item)
        {
            var messageId = item.MessageId;
            if (messageId == -1) { return null; }

            IList<MailItemModel> items;
            lock (this)
            {
                items = MailItems.ToList();
            }

            return new NavigationParameters()
                .SetMessageId(messageId)
                .SetMailComposerMessageHolder(new ComposerMessageHolder(messageId))
                .SetAccount(TaskUtil.GetResult(() => GetAccountDictionaryAsync())[item.AccountId])
                .SetMailListPageMessages(items)
                .SetMailListPageModelAccessor(Accessor);
        }

        public NavigationParameters SetComposerParameter(NavigationParameters parameter)
            => Accessor.SetComposerParameter(parameter);

        /// <summary>
        /// Uses a new AccountManager rather than the one held by this model. ToDictionary throws if
        /// two accounts share an AccountId.
        /// </summary>
        protected virtual Task<Dictionary<int, IAccount>> GetAccountDictionaryAsync()
        {
            return Task.Run(async () =>
            {
                var accounts = await new AccountManager().GetAllAccountAsync();
                return accounts.ToDictionary(arg => arg.AccountId);
            });
        }

        /// <summary>
        /// Awaiting the observable gives its last message, and that message is then marked as read.
        /// </summary>
        internal static async Task SetReadStatus(CommonDataStore dataStore, IAccount account, long messageId)
        {
            var message = await dataStore.GetMessageRx(new[] { messageId });
            UpdateReadStatusOnDataStore(dataStore, message, true);
        }

        /// <summary>
        /// The container changes only the read status. Subscribe with no handlers starts the update
        /// and does not wait for it.
        /// </summary>
        internal static void UpdateReadStatusOnDataStore(CommonDataStore dataStore, IMessage message, bool newReadStatus)
        {
            var flag = new FlagsContainerBuilder(message.AccountId, message.MessageId, message.FolderId)
                .Read(newReadStatus)
                .Build();
            dataStore.UpdateMessageFlagsRx(new[] { flag }, true).Subscribe();
        }

        /// <summary>
        /// Does nothing on an empty list. Otherwise it enters selection mode, applies the
        /// trash-mode setting and shows the selection count in the title.
        /// </summary>
        public void StartSelectionMode()
        {
            lock (this)
            {
                if (!MailItems.Any()) { return; }
            }
            SetSelectionMode(true);
            StartSetAutoMoveToTrashMode();
            UpdateTitle();
        }

        public void FinishSelectionMode()
        {
            SetSelectionMode(false);
            UpdateTitle();
        }

        /// <summary>
        /// Clears every item's selection both when entering and when leaving. The toolbars follow
        /// the search and selection flags. For example, a search result in selection mode hides
        /// both toolbars.
        /// </summary>
        internal void SetSelectionMode(bool enabled)
        {
            if (_disposed) { return; }

            IsSelectionMode.Value = enabled;
            IsMailListToolbarItemVisible.Value = !IsSearchResult.Value & !IsSelectionMode.Value;
            IsSearchResultToolbarItemVisible.Value = IsSearchResult.Value & !IsSelectionMode.Value;

            lock (this)
            {
                foreach (var item in MailItems)
                {
                    item.SetSelected(false);
                }
            }
            SetRestoreFromTrashIconVisible(enabled);
            IsMoveToFolderMenuVisible.Value = enabled && (Accessor?.CanMoveToOtherFolder ?? false);

            IsMarkAsReadMenuVisible.Value = enabled;
            IsMarkAsUnreadMenuVisible.Value = enabled;
        }

        public void StartSetAutoMoveToTrashMode()
        {
            SetAutoMoveToTrashMode();
        }

        public bool IsMailItemsExist()
        {
            return _isMailItemsExists.Value;
        }

        /// <summary>
        /// True when at least one listed item is selected.
        /// </summary>
        public bool IsSelectedMailItemsExist()
        {
            lock (this)
            {
                return MailItems.Any((a) => a.IsSelected.Value);
            }

        }
        public void SelectAllItems()
        {
            SetSelectionAllItems(true);
            UpdateTitle();
        }

        public void UnselectAllItems()
        {
            SetSelectionAllItems(false);
            UpdateTitle();
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it outside the lock while the list changes.
        /// </summary>
        protected List<MailItemModel> GetSelectedItem()
        {
            lock (this)
            {
                return MailItems.Where(a => a.IsSelected.Value).ToList();
            }
        }

        /// <summary>
        /// The selection is read before FinishSelectionMode, because leaving selection mode clears
        /// every item's selection. Each of the four flag and read methods follows this order.
        /// </summary>
        public async Task AddFlagToSelectedItemsAsync()
        {
            var selectedItem = GetSelectedItem();
            var flags = selectedItem.Select(arg => CreateFlagStatusContainer(arg.AccountId, arg.MessageId, arg.FolderId, true)).ToList();
            FinishSelectionMode();
            await ChangeFlagStatusAsync(flags);

            QLMessage.Show(AppResources.AddFlagMessage);
        }

        public async Task RemoveFlagFromSelectedItemsAsync()
        {
            var selectedItem = GetSelectedItem();
            var flags = selectedItem.Select(arg => CreateFlagStatusContainer(arg.AccountId, arg.MessageId, arg.FolderId, false)).ToList();
            FinishSelectionMode();
            await ChangeFlagStatusAsync(flags);

            QLMessage.Show(AppResources.RemoveFlagMessage);
        }

        public async Task MarkAsReadAsync()
        {
            var selectedItem = GetSelectedItem();
            var flags = selectedItem.Select(arg => CreateReadStatusContainer(arg.AccountId, arg.MessageId, arg.FolderId, true)).ToList();
            FinishSelectionMode();
            await ChangeFlagStatusAsync(flags);

            QLMessage.Show(AppResources.MarkAsReadMessage);
        }

        public async Task MarkAsUnreadAsync()
        {
            var selectedItem = GetSelectedItem();
            var flags = selectedItem.Select(arg => CreateReadStatusContainer(arg.AccountId, arg.MessageId, arg.FolderId, false)).ToList();
            FinishSelectionMode();
            await ChangeFlagStatusAsync(flags);

            QLMessage.Show(AppResources.MarkAsUnreadMessage);
        }

        /// <summary>
        /// An item cannot be deleted while the accessor reports that its message is being sent.
        /// </summary>
        public bool CanDeleteItem(MailItemModel item)
        {
            return !Accessor.IsSendingMessage(new[] { item.MessageId });
        }

        public bool CanDeleteSelectedItems()
        {
            var selectedItems = GetSelectedItem();

            return !Accessor.IsSendingMessage(selectedItems.Select(arg => arg.MessageId));
        }

        /// <summary>
        /// Takes the selection first and then leaves selection mode. DeleteItems carries on in the
        /// background.
        /// </summary>
        public void DeleteSelectedItems()
        {
            var selectedItems = GetSelectedItem();
            DeleteItems(selectedItems);
            FinishSelectionMode();
        }

        /// <summary>
        /// Only ids and account ids are copied before the background task. Deletes are grouped by
        /// account, and accounts that no longer exist are skipped. A reload follows so the list
        /// reflects the result. The task is discarded, so the caller does not wait for it.
        /// </summary>
        internal void DeleteItems(IList<MailItemModel> items)
        {
            var selectedItems = items.Select(arg => new { MessageId = arg.MessageId, AccountId = arg.AccountId }).ToList();

            var _ = Task.Run(async () =>
            {
                var accountList = await new AccountManager().GetAllAccountAsync();

                var grouped = selectedItems.GroupBy(arg => arg.AccountId);
                foreach (var group in grouped)
                {
                    var account = accountList.FirstOrDefault(arg => arg.AccountId == group.Key);
                    if (account != null)
                    {
                        var messageIds = group.ToList().Select(arg => arg.MessageId).ToList();
                        await new AccountBehaviorResolver().Resolve(account).MessageBehavior.DeleteMessagesAsync(account, messageIds);
                    }
                }

                Reload();

            });
        }

        /// <summary>
        /// 選択したアイテムを指定したフォルダに移動する
        /// </summary>
        /// <param name="dstFolder">移動先のフォルダ</param>
        public void MoveSelectedItems(IFolder dstFolder)
        {
            var selectedItems = GetSelectedItem();
            MoveItems(selectedItems, dstFolder);
            FinishSelectionMode();
        }

        /// <summary>
        /// Follows the same pattern as DeleteItems, moving each account's messages to
        /// dstFolder.FolderId and then reloading.
        /// </summary>
        internal void MoveItems(IList<MailItemModel> items, IFolder dstFolder)
        {
            var selectedItems = items.Select(arg => new { MessageId = arg.MessageId, AccountId = arg.AccountId }).ToList();

            var _ = Task.Run(async () =>
            {
                var accountList = await new AccountManager().GetAllAccountAsync();

                var grouped = selectedItems.GroupBy(arg => arg.AccountId);
                foreach (var group in grouped)
                {
                    var account = accountList.FirstOrDefault(arg => arg.AccountId == group.Key);
                    if (account != null)
                    {
                        var messageIds = group.ToList().Select(arg => arg.MessageId).ToList();
                        await new AccountBehaviorResolver().Resolve(account).MessageBehavior.MoveMessagesAsync(account, messageIds, dstFolder.FolderId);
                    }
                }
                Reload();
            });

        }

        /// <summary>
        /// Throws NotSupportedException in this class, so only derived classes support spam
        /// reports.
        /// </summary>
        public virtual Task<bool> SpamReport()
        {
            throw new NotSupportedException("標準版ではサポートしない。");
        }

        public void RestoreSelectedItems()
        {
            var selectedItems = GetSelectedItem();
            RestoreItems(selectedItems);
            FinishSelectionMode();
        }

        /// <summary>
        /// Follows the same pattern as DeleteItems, restoring each account's messages and then
        /// reloading.
        /// </summary>
        internal void RestoreItems(IList<MailItemModel> items)
        {
            var selectedItems = items.Select(arg => new { MessageId = arg.MessageId, AccountId = arg.AccountId }).ToList();

            var _ = Task.Run(async () =>
            {
                var accountList = await new AccountManager().GetAllAccountAsync();

                var grouped = selectedItems.GroupBy(arg => arg.AccountId);
                foreach (var group in grouped)
                {
                    var account = accountList.FirstOrDefault(arg => arg.AccountId == group.Key);
                    if (account != null)
                    {
                        var messageIds = group.ToList().Select(arg => arg.MessageId).ToList();
                        await new AccountBehaviorResolver().Resolve(account).MessageBehavior.RestoreMessagesAsync(account, messageIds);
                    }
                }
                Reload();
            });
        }

        /// <summary>
        /// Builds a container that changes only the flag status of the message.
        /// </summary>
        internal virtual IFlagsContainer CreateFlagStatusContainer(int accountId, long messageId, long folderId, bool newStatus)
        {
            return new FlagsContainerBuilder(accountId, messageId, folderId)
                .Flag(newStatus)
                .Build();
        }

        /// <summary>
        /// Builds a container that changes only the read status of the message.
        /// </summary>
        internal virtual IFlagsContainer CreateReadStatusContainer(int accountId, long messageId, long folderId, bool newStatus)
        {
            return new FlagsContainerBuilder(accountId, messageId, folderId)
                .Read(newStatus)
                .Build();
        }

        /// <summary>
        /// In selection mode the title shows the count of selected items. For example, 3 selected
        /// items fill MultipleSelectingTitle with 3. Otherwise the title goes back to PageTitle.
        /// </summary>
        public void UpdateTitle()
        {
            Title.Value = IsSelectionMode.Value ? string.Format(AppResources.MultipleSelectingTitle,
                    GetSelectedItem().Count()) : PageTitle.Value;
        }

        /// <summary>
        /// Sets every listed item to the same selection state under lock(this).
        /// </summary>
        public void SetSelectionAllItems(bool selected)
        {
            lock (this)
            {
                foreach (var item in MailItems)
                {
                    item.SetSelected(selected);
                }
            }
        }

        /// <summary>
        /// This class never moves mail to the trash automatically. Derived classes can override
        /// this.
        /// </summary>
        protected virtual void SetAutoMoveToTrashMode()
        {
            IsAutoMoveToTrashMode = false;
        }

        /// <summary>
        /// Keeps the restore icon hidden whatever the mode. Derived classes can override this.
        /// </summary>
        protected virtual void SetRestoreFromTrashIconVisible(bool selectionModeEnabled)
        {
            IsRestoreFromTrashIconVisible.Value = false;
        }

        /// <summary>
        /// Saves per account and keeps going after a failure. The result is false if any account
        /// saved nothing. For example, with two accounts where one has no Drafts folder, that
        /// account returns null, the result is false, and the other account's mail is still copied.
        /// </summary>
        internal async Task<bool> SaveMailAsync(List<MailItemModel> selectedItems, CancellationToken token)
        {
            bool result = true;
            var grouped = selectedItems.GroupBy(arg => arg.AccountId).ToList();
            foreach (var group in grouped)
            {
                var account = await AccountManager.GetAccount(group.Key);
                var messageIds = group.Select(arg => arg.MessageId).ToList();
                var saved = await SaveMailInternalAsync(account, messageIds, token);
                if (saved == null || saved.Count == 0)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the messages into the account's Drafts folder. Returns null when the account has
        /// no such folder. ToEnumerable blocks until all messages have been read.
        /// </summary>
        internal virtual async Task<IList<IMessage>> SaveMailInternalAsync(IAccount account, IList<long> messageIds, CancellationToken token)
        {
            var folders = await DataStore.GetFolderListAsync(account);
            var savedFolder = folders.FirstOrDefault(arg => arg.FolderType == FolderType.Drafts);
            if (savedFolder != null)
            {
                var messages = DataStore.GetMessageRx(messageIds).ToEnumerable().ToList();
                return await DataStore.CopyMessageAsync(account, messages, savedFolder, token);
            }
            return null;
        }

        /// <summary>
        /// Throws NotSupportedException in this class, so only derived classes support junk
        /// reports.
        /// </summary>
        protected virtual Task<bool> ReportJunkMailAsync(IList<MailItemModel> selectedItems)
        {
            throw new NotSupportedException("標準版ではサポートしない。");
        }

        public async Task ChangeFlagStatusAsync(IList<IFlagsContainer> flagsContainers)
        {
            // Updates are sent in batches of 100, so 250 containers go as 100, 100 and 50. Each
            // batch is awaited until its update completes.
            foreach (var bufferedContainer in flagsContainers.Buffer(UpdateFlagsUnit))
            {
                await Task.Run(async () =>
                {
                    return await DataStore.UpdateMessageFlagsRx(bufferedContainer, true).LastOrDefaultAsync();
                });
            }
        }

        /// <summary>
        /// Runs in the background and nothing waits for it. The shared list is cleared and
        /// refilled, so items built before it finishes get the list as it is at that moment.
        /// </summary>
        public void SetAccountList()
        {
            Task.Run(() =>
            {
                var accountList = TaskUtil.GetResult(() =>
                    AccountManager.GetAllAccountAsync())
                    .ToList();

                _accountList.Clear();
                _accountList.AddRange(accountList);
            });
        }

        /// <summary>
        /// Reads the account from the data store rather than from AccountManager.
        /// </summary>
        public async Task<IAccount> GetAcountAsync(int accountId)
        {
            return await DataStore.GetAccountAsync(accountId);
        }

        /// <summary>
        /// All returns true for an empty selection, so this is true when nothing is selected.
        /// </summary>
        public bool CanSaveMailAll()
        {
            return GetSelectedItem().All((messageModel) => messageModel.CanSaveMessage());
        }

        /// <summary>
        /// Saves only the selected items that can be saved. Selection mode ends only when the save
        /// succeeded. An empty set of targets counts as success.
        /// </summary>
        public async Task<bool> SaveMailAsync(CancellationToken token)
        {
            var result = await Task.Run(async () =>
            {
                var targetItems = GetSelectedItem().Where((messageModel) => messageModel.CanSaveMessage()).ToList();
                return await SaveMailAsync(targetItems, token);
            });
            if (result)
            {
                FinishSelectionMode();
            }
            return result;
        }

        /// <summary>
        /// Starts routing data store events into HandleDataStoreEvent. OnUnsubscribe and Dispose
        /// remove the same handler.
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
        /// Runs managed cleanup and suppresses the finalizer, since nothing is left for it to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed is set first, so background callbacks and queued dispatch actions that check
        /// it stop. Managed cleanup runs only when disposing is true: event unsubscription, then
        /// derived properties and the accessor, then the accessor callbacks and the items.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            _disposed = true;

            if (disposing)
            {
                _messagingCenter.Unsubscribe(HandleDataStoreEvent);
                _disposable.Dispose();
                DisposeItems();
            }
        }

        /// <summary>
        /// Only marks the model as disposed. Managed objects are not touched from the finalizer.
        /// </summary>
        ~MailListPageModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Detaches the delegate fields that InitializeAction attached, then disposes every listed
        /// item under lock(this).
        /// </summary>
        private void DisposeItems()
        {
            Accessor.ReceiveNewMessageSyncStateAction -= _receiveNewMessageSyncStateAction;
            Accessor.ReceiveOldMessageSyncStateAction -= _receiveOldMessageSyncStateAction;
            Accessor.ReceiveOldMessageResultStatusAction -= _receiveOldMessageResultStatusAction;
            Accessor.DetermineOldMessageSyncPeriodAction -= _determineOldMessageSyncPeriodAction;
            Accessor.ReloadModelAction -= _reloadModelAction;

            lock (this)
            {
                foreach (var item in MailItems)
                {
                    item.Dispose();
                }
            }
        }

        public bool IsDisposed()
        {
            return _disposed;
        }
    }
}
