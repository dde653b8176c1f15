/*
 * Keeps a swipeable carousel of mail detail pages around one selected message. Known messages live
 * in a date-sorted list guarded by a lock, and only a small window of page view models (previous,
 * current, next) is kept in the bound collection. On forward navigation the list is loaded up to
 * the selected message, that message's page is shown, and its neighbours are filled in. More
 * messages are fetched once the user nears the end of the list. A finished swipe is recognised
 * from the order of internal events, and data store events from the messaging center add or remove
 * list entries and rebuild the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using Prism.Logging;
using Prism.Navigation;
using Prism.Services;
using Prism.Commands;

using BelriVo.Core.Logging;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    /// <summary>
    /// Needs a synchronization context on the constructing thread, because the task factory below
    /// schedules work on it.
    /// </summary>
    public class MailDetailCarouselPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable, IMailDetailCarouselPageViewModel
    {
        const string LogTag = "MailDetailCarouselPageViewModel";

        public const string NavigatePageName = "MailDetailCarouselPage";

        /// <summary>
        /// Page size for message fetches: streamed messages are buffered and added in groups of
        /// this many, and each follow-up fetch asks for this many beyond those already known.
        /// </summary>
        internal const int FetchUnit = 15;
        /// <summary>
        /// A fetch starts when the current message is at most this many entries from the end of the
        /// list, e.g. with 20 items, index 18 gives 20-18=2 and fetches, while index 17 gives 3 and
        /// does not.
        /// </summary>
        const int DistanceToFetchNext = 2;

        #region Properties

        /// <summary>
        /// Owns the Position and event subscriptions and the page view model collection; disposing
        /// it ends them together.
        /// </summary>
        readonly CompositeDisposable _disposable = new CompositeDisposable();
        IPageDialogService _pageDialogService;
        IProfileIconProvider _iconProvider;
        IFolderDisplayResolver _folderDisplayResolver;
        /// <summary>
        /// Last current page seen by the Position subscription, so a page-changed event is raised
        /// only when the page shown really differs.
        /// </summary>
        IMailDetailPageViewModel _oldPageViewModel;

        public CommonDataStore DataStore { get; set; } = new CommonDataStore();
        public IDataStoreMessagingCenter MessagingCenter { get; set; } = new DataStoreMessagingCenter();
        public IMailListPageModelAccessor Accessor { get; set; }

        readonly object _lock = new object();
        /// <summary>
        /// Every known message, newest first when added through AddItem. Each read or write must
        /// hold _lock, because background fetches, data store events and UI-thread work all touch
        /// it.
        /// </summary>
        internal List<MailDetailCarouselItem> _allItems { get; } = new List<MailDetailCarouselItem>();

        /// <summary>
        /// Bound carousel window, rebuilt by FillNextPrevItems to hold at most the previous,
        /// current and next pages.
        /// </summary>
        public ReactiveCollection<IMailDetailPageViewModel> DetailPageViewModels { get; } = new ReactiveCollection<IMailDetailPageViewModel>();
        /// <summary>
        /// Index into DetailPageViewModels, with -1 meaning no page. Duplicate values are not
        /// re-raised, so code that must force a change first sets -1.
        /// </summary>
        public ReactiveProperty<int> Position { get; } = new ReactiveProperty<int>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, initialValue: -1);

        enum EventType { CurrentPageChanged, ScrollCompleted, ItemAdded }
        /// <summary>
        /// Carries page-changed, scroll-completed and item-added signals. The two pipelines built
        /// in the constructor read their order to decide when to refill or fetch.
        /// </summary>
        Subject<EventType> _eventSubject = new Subject<EventType>();

        /// <summary>
        /// Runs queued work on the synchronization context captured at construction, which is how
        /// list changes reach the bound collection from background tasks.
        /// </summary>
        TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        #region Commands
        public DelegateCommand CreateReplyMailCommand { get; set; }
        public DelegateCommand FlagMailCommand { get; set; }
        public DelegateCommand DeleteMailCommand { get; set; }
        public DelegateCommand SaveMailCommand { get; set; }
        public DelegateCommand CopyEditMailCommand { get; }
        #endregion

        /// <summary>
        /// Returns null while Position is -1 or outside the window, so every caller uses
        /// null-conditional access.
        /// </summary>
        internal IMailDetailPageViewModel CurrentPageViewModel
        {
            get
            {
                var p = Position.Value;

                return p < 0 || p >= DetailPageViewModels.Count ? null : DetailPageViewModels[p];
            }
        }

        public DelegateCommand PageScrollCompletedCommand { get; set; }
        internal IObservable<bool> OnPageScrollCompletedObservable { get; private set; }

        bool _disposed { get; set; }
        internal bool IsSetSubscribed { get; set; }

        /// <summary>
        /// Set once a fetch completes or fails without adding anything; later FetchNextItemsAsync
        /// calls return at once.
        /// </summary>
        internal bool _hasNoMoreItems { get; set; }
        /// <summary>
        /// Lets only one follow-up fetch run at a time; cleared in that fetch's completion or error
        /// handler.
        /// </summary>
        internal bool _isFetchingNextItems { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Only registers the collection for disposal; no subscriptions or commands are created on
        /// this path.
        /// </summary>
        [Preserve(Conditional = true)]
        public MailDetailCarouselPageViewModel()
        {
            DetailPageViewModels.AddTo(_disposable);
        }

        public MailDetailCarouselPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IProfileIconProvider iconProvider,
            IFolderDisplayResolver folderDisplayResolver)
            : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _iconProvider = iconProvider;
            _folderDisplayResolver = folderDisplayResolver;

            _disposable.Add(DetailPageViewModels);

            // Because of RaiseLatestValueOnSubscribe this runs at once with -1, but the null page
            // equals the null previous page, so no event is raised then.
            Position.Subscribe(pos => {
                if (_oldPageViewModel != CurrentPageViewModel)
                {
                    _oldPageViewModel = CurrentPageViewModel;
                    _eventSubject.OnNext(EventType.CurrentPageChanged);
                    OnCurrentPageChanged();
                }
            }).AddTo(_disposable);

            PageScrollCompletedCommand = new DelegateCommand(() => {
                _eventSubject.OnNext(EventType.ScrollCompleted);
            });

            // Pairs each event with the one after it, e.g. (Changed, Scroll) gives true, while
            // (Changed, ItemAdded) then (ItemAdded, Scroll) give false. A swipe therefore counts
            // as finished only when the scroll end directly follows a page change.
            OnPageScrollCompletedObservable = _eventSubject.Zip(
                _eventSubject.Skip(1),
                (prv, cur) => prv == EventType.CurrentPageChanged && cur == EventType.ScrollCompleted)
                .Where(ok => ok);

            OnPageScrollCompletedObservable.Subscribe(_ => {
                OnPageScrollCompleted();
            }).AddTo(_disposable);

            // Tracks (previous, current) pairs, seeded so that an item-added signal arriving first
            // is read as following a scroll completion.
            _eventSubject.Scan((prv: EventType.ScrollCompleted, cur: EventType.ScrollCompleted), (prv, cur) => (prv.cur, cur))
                .Subscribe(OnNextEvent)
                .AddTo(_disposable);

            // commands

            CreateReplyMailCommand = new DelegateCommand(() => {
                CurrentPageViewModel?.CreateReplyMail();
            });

            FlagMailCommand = new DelegateCommand(() => {
                CurrentPageViewModel?.FlagMail();
            });

            DeleteMailCommand = new DelegateCommand(() => {
                CurrentPageViewModel?.DeleteMail();
            });

            SaveMailCommand = new DelegateCommand(() => {
                CurrentPageViewModel?.SaveMail();
            });

            CopyEditMailCommand = new DelegateCommand(() => {
                CurrentPageViewModel?.CreateMailCopyEdit();
            });
        }

        // Dispose()-method must be public and interface explicitely defined because derived class needs to override
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed state is released only when called from Dispose; the finalizer passes false and
        /// only sets the flag, which background callbacks check before touching the lists.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true; // prevent from being disposed several times

            if (disposing)
            {
                // Empties the carousel window before the composite disposes the collection itself
                // and the subscriptions.
                DetailPageViewModels.RemoveAll();
                _disposable.Dispose();
            }
        }

        ~MailDetailCarouselPageViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region Methods/Functions
        /// <summary>
        /// Gives null when no page is current or the current page has no model.
        /// </summary>
        public virtual NavigationParameters GetMailListTabbedPageParameters()
        {
            return CurrentPageViewModel?.Model?.GetMailListTabbedPageParameters();
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            OnUnsubscribe();
        }

        /// <summary>
        /// Subscribes on every arrival. Back navigation keeps the loaded state, and new navigation
        /// without a message id loads nothing. The initial load is started without awaiting it.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            OnSubscribe();

            if (parameters == null
                || (parameters.GetNavigationMode() == NavigationMode.New && parameters.GetMessageId() == null))
            {
                return;
            }

            if (!parameters.GetNavigationMode().Equals(NavigationMode.Back))
            {
                Accessor = parameters.GetMailListPageModelAccessor();

                var messageId = parameters.GetMessageId();
                if (!messageId.HasValue)
                {
                    return;
                }

                FetchInitialItemsAsync(messageId.Value, parameters.GetMailListPageMessages());
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Parameters may be null, in which case null is passed on for both flags.
            SetIsNavigateFromNotification(parameters?.GetIsNavigateFromNotification());
            SetIsOpenByNotification(parameters?.GetIsOpenByNotification());
        }

        /// <summary>
        /// Guarded by IsSetSubscribed so repeated arrivals do not register the handler twice.
        /// </summary>
        public virtual void OnSubscribe()
        {
            if (IsSetSubscribed)
            {
                return;
            }

            IsSetSubscribed = true;
            MessagingCenter.Subscribe(HandleDataStoreEvent);
        }

        public virtual void OnUnsubscribe()
        {
            MessagingCenter.Unsubscribe(HandleDataStoreEvent);
            IsSetSubscribed = false;
        }

        /// <summary>
        /// Builds the list on a background thread, shows the centre message at Position 0, fills
        /// its neighbours under the lock, then may start a follow-up fetch.
        /// </summary>
        internal async Task FetchInitialItemsAsync(long centerMessageId, IList<MailItemModel> items = null)
        {
            // 1. set initial items to query the center contain list later
            await Task.Run(() => {
                // Messages passed in from the list page are taken as they are, in their given
                // order.
                if (items != null)
                {
                    lock (_lock)
                    {
                        _allItems.AddRange(items.Select(arg => MailDetailCarouselItem.FromMailItem(arg)));
                    }
                }
                else
                {
                    bool foundCenter = false;

                        // Streams every message in buffers of FetchUnit. TakeWhile checks the flag
                        // before each buffer, so the buffer holding the centre message is still
                        // added and the next one ends the stream.
                        Accessor.GetMessagesRx(DataStore, int.MaxValue, new HashSet<long>())
                        .Buffer(FetchUnit)
                        .TakeWhile(_ => !foundCenter)
                        .Subscribe(messages => {
                            if (_disposed)
                            {
                                return;
                            }

                            lock (_lock)
                            {
                                _allItems.AddRange(messages.Select(msg => MailDetailCarouselItem.FromMessage(msg)));
                            }

                            if (messages.Any(msg => msg.MessageId == centerMessageId))
                            {
                                foundCenter = true;
                            }
                        }, error => {
                            Logging.Logging.Error(LogTag, "Error occurred.");
                        }, () => { });
                }
            });

            // Setting Position to 0 raises a page change for this new page, which marks its
            // message read.
            var vm = CreateItemViewModel(centerMessageId);

            DetailPageViewModels.Add(vm);
            Position.Value = 0;

            await Task.Delay(10);

            lock (_lock)
            {
                FillNextPrevItems();
            }

            await FetchNextItemsAsync();
        }

        /// <summary>
        /// Cheap checks come first: stop when nothing is left, when the current message is not near
        /// the end, or when a fetch is already running.
        /// </summary>
        internal async Task FetchNextItemsAsync()
        {
            if (_hasNoMoreItems)
            {
                return;
            }

            if (!await IsCommingCloseToLastAsync())
            {
                return;
            }

            if (_isFetchingNextItems)
            {
                return;
            }

            _isFetchingNextItems = true;

            await Task.Run(() =>
            {
                int nextMessagesCount = 0;

                var knownMessageIds = new HashSet<long>();
                lock (_lock)
                {
                    foreach (var msg in this._allItems)
                    {
                        knownMessageIds.Add(msg.MessageId);
                    }
                }

                // Asks for everything known plus one page while excluding known ids, e.g. 30 known
                // ids give a limit of 45.
                this.Accessor.GetMessagesRx(this.DataStore, knownMessageIds.Count + FetchUnit, knownMessageIds)
                .Buffer(FetchUnit)
                .Subscribe(messages => {
                    if (_disposed)
                    {
                        return;
                    }

                    int addedItems;
                    lock (_lock)
                    {
                        // AddItems skips duplicates, so only messages that are truly new count
                        // toward the total and the item-added signal.
                        addedItems = AddItems(messages);
                        nextMessagesCount += addedItems;
                    }

                    if (addedItems > 0)
                    {
                        _eventSubject.OnNext(EventType.ItemAdded);
                    }
                },
                error =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    Logging.Logging.Error(LogTag, $"{nameof(FetchNextItemsAsync)}(): Error occurred.");

                    _isFetchingNextItems = false;
                    // A fetch that fails after adding nothing also counts as the end of the list.
                    _hasNoMoreItems = nextMessagesCount == 0;
                },
                () =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    _isFetchingNextItems = false;
                    _hasNoMoreItems = nextMessagesCount == 0;
                });
            });
        }

        /// <summary>
        /// Finds the current message in the list under the lock; when it is absent (idx -1) no
        /// fetch is started.
        /// </summary>
        Task<bool> IsCommingCloseToLastAsync()
        {
            return Task.Run(() => {
                lock (_lock)
                {
                    var idx = _allItems.FindIndex(item => item.MessageId == CurrentPageViewModel?.Model.MessageId);

                    return idx >= 0 && _allItems.Count - idx <= DistanceToFetchNext;
                }
            });
        }

        internal void OnCurrentPageChanged()
        {
            CurrentPageViewModel?.Model.SetRead();
        }

        internal void OnPageScrollCompleted()
        {
            OnPageScrollCompletedAsync();
        }

        /// <summary>
        /// Refills the window and checks for more messages at the same time after a finished swipe.
        /// </summary>
        internal Task OnPageScrollCompletedAsync()
        {
            return Task.WhenAll(
                FillNextPrevItemsOnMainThreadAsync(),
                FetchNextItemsAsync());
        }

        /// <summary>
        /// Refills the window when items arrive just before or just after a scroll end, so new
        /// neighbours show without another swipe.
        /// </summary>
        void OnNextEvent((EventType prv, EventType cur) ev)
        {
            var itemAddedAndScrollCompleted = ev.prv == EventType.ItemAdded && ev.cur == EventType.ScrollCompleted;
            var scrollCompletedAndItemAdded = ev.prv == EventType.ScrollCompleted && ev.cur == EventType.ItemAdded;

            if (itemAddedAndScrollCompleted || scrollCompletedAndItemAdded)
            {
                FillNextPrevItemsOnMainThreadAsync();
            }
        }

        internal void HandleDataStoreEvent(DataStoreEventValue e)
        {
            HandleDataStoreEventAsync(e);
        }

        internal async Task HandleDataStoreEventAsync(DataStoreEventValue e)
        {
            IList<IMessage> addedMessages = null;
            IList<long> removedMessageIds = null;

            // The accessor is told about each change first, so its HasMessage answers reflect the
            // event.
            switch (e.EventType)
            {
                // in folderPageModel cases
                case DataStoreEventType.AddMessages:
                    this.Accessor.NotifyAddMessages(this.DataStore, e.Messages);
                    // Only added messages the accessor now holds join the carousel.
                    addedMessages = e.Messages.Where(msg => this.Accessor.HasMessage(this.DataStore, msg)).ToList();
                    break;
                case DataStoreEventType.UpdateMessages:
                    this.Accessor.NotifyUpdateMessages(this.DataStore, e.Messages);
                    break;

                // in both cases
                case DataStoreEventType.DeleteMessages:
                    this.Accessor.NotifyDeleteMessages(e.MessageIds);
                    removedMessageIds = e.MessageIds;
                    break;

                // only in folderPageModel
                case DataStoreEventType.MoveMessages:
                    this.Accessor.NotifyMoveMessages(this.DataStore, e.Messages);
                    // Moved messages the accessor holds are treated as additions, and the rest as
                    // removals.
                    var groups = e.Messages.GroupBy(msg => this.Accessor.HasMessage(this.DataStore, msg)).ToList();
                    addedMessages = groups.FirstOrDefault(g => g.Key)?.ToList();
                    removedMessageIds = groups.FirstOrDefault(g => !g.Key)?.Select(msg => msg.MessageId).ToList();
                    break;
            }

            if (addedMessages != null
                && addedMessages.Any())
            {
                int addCount;
                lock (_lock)
                {
                    addCount = AddItems(addedMessages);
                }

                if (addCount > 0)
                {
                    await FillNextPrevItemsOnMainThreadAsync();
                }
            }

            if (removedMessageIds?.Any() == true)
            {
                // Removal runs on the captured context because RemoveItem changes the bound
                // collection, Position and navigation.
                await _taskFactory.StartNew(() => {
                    lock (_lock)
                    {
                        foreach (var msgId in removedMessageIds)
                        {
                            RemoveItem(msgId);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The view model is returned at once, while its model is initialised on a background task.
        /// </summary>
        protected virtual IMailDetailPageViewModel CreateItemViewModel(long msgId)
        {
            // create page model
            var model = new MailDetailPageModel(msgId, DataStore, _iconProvider, _folderDisplayResolver);

            // create page view model
            var vm = new MailDetailPageViewModel(NavigationService, _pageDialogService, model, this);

            Task.Run(() => model.Initialize());

            return vm;
        }

        /// <summary>
        /// Returns how many messages were new; callers use zero to skip refills and to detect the
        /// end of the list.
        /// </summary>
        internal int AddItems(IList<IMessage> msgs)
        {
            int cnt = 0;

            foreach (var msg in msgs)
            {
                cnt += AddItem(msg) ? 1 : 0;
            }

            return cnt;
        }

        /// <summary>
        /// Caller must hold _lock. A message whose id is already listed is ignored.
        /// </summary>
        internal bool AddItem(IMessage msg)
        {
            if (_allItems.Any(item => item.MessageId == msg.MessageId))
            {
                // Adding canceled by exist same item
                return false;
            }

            // Inserting before the first older item keeps newest-first order, e.g. dates [10,8,5]
            // plus 7 gives index 2 and [10,8,7,5]. A date equal to an existing one goes after it.
            var idx = _allItems.FindIndex(item => item.Date < msg.Date);

            if (idx != -1)
            {
                _allItems.Insert(idx, MailDetailCarouselItem.FromMessage(msg));
            }
            else
            {
                _allItems.Add(MailDetailCarouselItem.FromMessage(msg));
            }

            return true;
        }

        /// <summary>
        /// Caller must hold _lock and run on the UI context.
        /// </summary>
        internal void RemoveItem(long msgId)
        {
            var findIdx = _allItems.FindIndex(item => item.MessageId == msgId);

            if (findIdx == -1)
            {
                return;
            }

            // Removing the last remaining message empties the carousel and leaves the page.
            if (_allItems.Count == 1)
            {
                _allItems.RemoveAt(findIdx);
                DetailPageViewModels.RemoveAll();
                NavigationService.GoBackAsync();
                return;
            }

            long? centerMsgId = CurrentPageViewModel?.Model.MessageId;

            // When the shown message is removed, the newer neighbour becomes current, or the older
            // one if the removed message was first.
            if (msgId == centerMsgId)
            {
                DetailPageViewModels.RemoveAll();

                if (findIdx == 0)
                {
                    centerMsgId = _allItems[findIdx + 1].MessageId;
                }
                else
                {
                    centerMsgId = _allItems[findIdx - 1].MessageId;
                }

                var vm = CreateItemViewModel(centerMsgId.Value);

                DetailPageViewModels.Add(vm);
                // Going through -1 forces a change notification even if Position was already 0, so
                // the new page is marked read.
                Position.Value = -1;
                Position.Value = 0;
            }

            _allItems.RemoveAt(findIdx);
            FillNextPrevItems();

            if (centerMsgId.HasValue)
            {
                // After the window is rebuilt, Position is pointed again at the page holding the
                // centre message.
                Position.Value = DetailPageViewModels.IndexOf(DetailPageViewModels.FirstOrDefault(it => it.Model.MessageId == centerMsgId));
            }
        }

        /// <summary>
        /// Runs the refill on the captured context under the lock, since it changes the bound
        /// collection.
        /// </summary>
        internal Task FillNextPrevItemsOnMainThreadAsync()
        {
            return _taskFactory.StartNew(() => {
                lock (_lock)
                {
                    FillNextPrevItems();
                }
            });
        }

        // LOCK is needed
        internal void FillNextPrevItems()
        {
            if (_disposed)
            {
                return;
            }

            #region 1. Get index to prepare
            // Locates the current message in the full list and in the window; both must be found
            // or nothing changes.
            var bpCurIdx = _allItems.FindIndex(item => item.MessageId == CurrentPageViewModel?.Model.MessageId);

            if (bpCurIdx == -1)
            {
                Logging.Logging.Error(LogTag, $"{nameof(FillNextPrevItems)}: currentPos is NOT found in all items");
                return;
            }

            var uiCurIdx = this.Position.Value;

            if (uiCurIdx == -1)
            {
                Logging.Logging.Error(LogTag, $"{nameof(FillNextPrevItems)}: currentIndex is NOT found in view models");
                return;
            }

            int removePrevCount = 0;

            var bpPrevIdx = bpCurIdx - 1;
            var uiIdx = uiCurIdx - 1;

            // A neighbour is kept only if the window's neighbour is the same message as the list's
            // neighbour. Otherwise every page before the current one is removed and a new previous
            // page is created.
            bool prevIsValid = (bpPrevIdx >= 0 && uiIdx >= 0 && _allItems[bpPrevIdx].MessageId == DetailPageViewModels[uiIdx].Model.MessageId);

            if (prevIsValid)
            {
                removePrevCount = uiIdx;
            }
            else
            {
                removePrevCount = uiCurIdx;
            }

            int removeNextCount = 0;

            var bpIdx = bpCurIdx + 1;
            uiIdx = uiCurIdx + 1;

            bool nextIsValid = (bpIdx < _allItems.Count
                    && uiIdx < this.DetailPageViewModels.Count
                    && _allItems[bpIdx].MessageId == DetailPageViewModels[uiIdx].Model.MessageId);

            if (nextIsValid)
            {
                // Everything after a valid next page is dropped, or everything after the current
                // page when the next page is stale.
                removeNextCount = this.DetailPageViewModels.Count - (uiIdx + 1);
            }
            else
            {
                removeNextCount = this.DetailPageViewModels.Count - (uiCurIdx + 1);
            }
            #endregion

            #region 2. Remove not available items and fill prev/next items

            // remove from behind
            while (removePrevCount-- > 0)
            {
                this.DetailPageViewModels.RemoveFirst();
            }

            // Example: window [A,B,C] at Position 1 and list [A,X,B,C]: X does not match A, so A
            // is removed and X added first, giving [X,B,C].
            if (prevIsValid == false && bpPrevIdx >= 0)
            {
                var item = this._allItems[bpPrevIdx];

                this.DetailPageViewModels.AddFirst(CreateItemViewModel(item.MessageId));
            }

            // remove from front
            while (removeNextCount-- > 0)
            {
                this.DetailPageViewModels.RemoveLast();
            }

            // No next page is added when the current message is last in the list.
            if (nextIsValid == false && bpIdx < this._allItems.Count)
            {
                var item = this._allItems[bpIdx];

                this.DetailPageViewModels.AddLast(CreateItemViewModel(item.MessageId));
            }
            #endregion
        }
        #endregion
    }
}
