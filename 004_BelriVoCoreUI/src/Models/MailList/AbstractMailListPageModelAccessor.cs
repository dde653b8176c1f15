/*
 * Relays sync progress from an `ISyncBehavior` resolved from the container to this accessor's own
 * events, and keeps a newest-first cache of message ids and dates for one mail list.
 * `GetMessagesRx` serves a page from that cache when it holds enough entries, and otherwise defers
 * to the subclass's `DoGetMessagesRx`. `UpdateMessageIdCache` fills the cache by running
 * `DoGetMessagesRx` with `loadMinimum` and passing each batch to `AddMessageHolder`. The `Notify*`
 * methods keep the cache in step with added, updated, moved and deleted messages. Every read and
 * write of the cache locks on the list itself, and the sync subscriptions live in `Disposable`
 * until `Dispose`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.AnalyticsService;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.Models.MailList
{
    public abstract class AbstractMailListPageModelAccessor : IMailListPageModelAccessor, IDisposable
    {
        public virtual string FilterName { get; }
        public abstract string Tag { get; }
        public abstract string Title { get; }
        public virtual string SearchConditionText { get; }
        public abstract string AnalyticsScreenName { get; }

        private bool _disposed = false;

        /// <summary>
        /// Sets the unit that cache fill counts are rounded to, and the batch size used when adding
        /// fetched messages to the cache.
        /// </summary>
        internal static int MessageIdCacheSize { get; set; } = 1000;

        /// <summary>
        /// `Date` is compared against the millisecond value that `DateTimeUtil` derives from
        /// `olderTo` in `GetMessagesRx`.
        /// </summary>
        protected internal class MessageIdHolder
        {
            internal long MessageId { get; set; }
            internal long Date { get; set; }
        }
        /// <summary>
        /// `AddMessageHolder` keeps this sorted by `Date`, newest first, with no repeated
        /// `MessageId`. The list also serves as the lock object for all cache access.
        /// </summary>
        internal List<MessageIdHolder> _messageIdHolder { get; } = new List<MessageIdHolder>();
        
        public virtual int SyncPeriod { get; }

        public virtual int FetchMessagesPeriodDays { get; }
        public virtual DateTime FetchOldMessagesThresholdDate { get; }

        public event Action<int> ReceiveNewMessageSyncStateAction;

        public event Action<int> ReceiveOldMessageSyncStateAction;
        public event Action<bool> ReceiveOldMessageResultStatusAction;

        public event Action<DateTime> DetermineOldMessageSyncPeriodAction;

        public event Action ReloadModelAction;

        /// <summary>
        /// Does nothing unless the page is in mail list mode and a handler is attached.
        /// </summary>
        public void ReloadMailListOnPageChanged(bool isMailListMode)
        {
            if (isMailListMode && ReloadModelAction != null)
            {
                ReloadModelAction();
            }
        }
        protected CompositeDisposable Disposable { get; } = new CompositeDisposable();
        protected ISyncBehavior SyncBehavior { get; private set; }

        /// <summary>
        /// Each of the four subscriptions forwards to a virtual `Notify*` method, so a subclass can
        /// change how a sync notification is surfaced. They stay active until `Dispose(true)`
        /// disposes `Disposable`.
        /// </summary>
        public AbstractMailListPageModelAccessor()
        {
            SyncBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();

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

            // The base handler for this tuple is empty, so `DetermineOldMessageSyncPeriodAction`
            // fires only if a subclass overrides it, for example by calling
            // `CallDetermineOldMessageSyncPeriodAction`.
            SyncBehavior.DetermineOldMessageSyncPeriodNotification
                            .Subscribe(arg =>
                            {
                                NotifyDetermineOldMessageSyncPeriodAction(arg.Item1, arg.Item2);
                            }).AddTo(Disposable);
        }

        public virtual void OnSubscribe()
        {
            
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// `_disposed` makes repeat calls no-ops. The finalizer passes false, so `Disposable` is
        /// only released on an explicit `Dispose`.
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
                Disposable.Dispose();
            }
        }

        ~AbstractMailListPageModelAccessor()
        {
            Dispose(false);
        }

        /// <summary>
        /// Events can only be raised inside the declaring class, so this gives subclasses a way to
        /// raise this one.
        /// </summary>
        protected void CallDetermineOldMessageSyncPeriodAction(DateTime dateTime)
        {
            DetermineOldMessageSyncPeriodAction?.Invoke(dateTime);
        }

        protected virtual void NotifyReceiveNewMessageAction(int count)
        {
            if (ReceiveNewMessageSyncStateAction != null)
            {
                ReceiveNewMessageSyncStateAction(count);
            }
        }

        protected virtual void NotifyReceiveOldMessageAction(int count)
        {
            if (ReceiveOldMessageSyncStateAction != null)
            {
                ReceiveOldMessageSyncStateAction(count);
            }
        }

        protected virtual void NotifyReceiveOldMessageResultStatusAction(bool result)
        {
            if (ReceiveOldMessageResultStatusAction != null)
            {
                ReceiveOldMessageResultStatusAction(result);
            }
        }

        protected virtual void NotifyDetermineOldMessageSyncPeriodAction(IFolder folder, DateTime determinedPeriodStart)
        {
            
        }

        /// <summary>
        /// Runs the account lookup on the thread pool rather than on the caller's context.
        /// </summary>
        protected virtual Task<List<IAccount>> GetAccountListAsync()
        {
            return Task.Run(async () =>
            {
                return await new AccountManager().GetAllAccountAsync();
            });
        }

        public abstract void ReceiveNewMessage(CommonDataStore dataStore);
        public abstract void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest);

        public IObservable<IMessage> GetMessagesRx(CommonDataStore dataStore,
            int num,
            HashSet<long> messageIdFilter,
            DateTime olderTo = new DateTime(),
            bool loadMinimum = false,
            CancellationToken token = new CancellationToken())
        {
            // Rounds up to the next multiple of `MessageIdCacheSize` strictly above `a`. With
            // 1000: a=250 gives 1000, a=1000 gives 2000, and a=0 gives 1000.
            int GetCacheNum(int a)
            {
                int cache = MessageIdCacheSize * (int)(Math.Floor((double)a / MessageIdCacheSize) + 1);
                return cache;
            }
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            IEnumerable<long> messageIds = new long[] { };
            lock (_messageIdHolder)
            {
                int selected = _messageIdHolder.Count();
                // Refills when the cache is smaller than the request. The ids already cached are
                // passed as a filter so the fetch can skip them. The count is read again
                // afterwards; entries delivered later by the observable are not counted yet. The
                // lock is reentrant, so `AddMessageHolder` can take it again on this thread.
                if (selected == 0 || selected < num)
                {
                    var cacheMessageIds = new HashSet<long>();
                    foreach (var d in _messageIdHolder)
                    {
                        cacheMessageIds.Add(d.MessageId);
                    }
                    UpdateMessageIdCache(dataStore, GetCacheNum(num), cacheMessageIds);
                    selected = _messageIdHolder.Count();
                }

                // `Take(num)` runs before the `messageIdFilter` check, so fewer than `num` ids can
                // come back. For example, with num=20 and 3 of the first 20 in the filter, 17 ids
                // are returned.
                if (num <= selected)
                {
                    var olderToMillis = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
                    messageIds = _messageIdHolder
                        .Where(arg => olderToMillis <= arg.Date)
                        .Take(num)
                        .Where(arg => messageIdFilter?.Contains(arg.MessageId) != true)
                        .Select(arg => arg.MessageId).ToList();
                }
            }

            IObservable<IMessage> ret;
            // An empty id list, whether from a short cache or from everything being filtered out,
            // falls back to the subclass query with the original arguments.
            if (messageIds.Any())
            {
                ret = dataStore.GetMessageRx(messageIds.ToList());
            }
            else
            {
                ret = DoGetMessagesRx(
                    dataStore, num, messageIdFilter, olderTo, loadMinimum, token);
            }
            stopWatch.Stop();
            return ret;
        }

        public abstract IObservable<IMessage> DoGetMessagesRx(
            CommonDataStore dataStore,
            int num,
            HashSet<long> messageIdFilter,
            DateTime olderTo = new DateTime(),
            bool loadMinimum = false,
            CancellationToken token = new CancellationToken());

        /// <summary>
        /// Requests `num` messages in minimal form, excluding the ids already cached, and adds them
        /// in batches of `MessageIdCacheSize`. The final partial batch arrives when the source
        /// completes. The subscription is neither kept nor returned.
        /// </summary>
        internal void UpdateMessageIdCache(CommonDataStore dataStore, int num, HashSet<long> cacheMessageIds)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            DoGetMessagesRx(dataStore, num,cacheMessageIds, loadMinimum: true)
                .Buffer(MessageIdCacheSize)
                .Subscribe(messages =>
                {
                    AddMessageHolder(messages);
                });
        }

        internal void AddMessageHolder(IEnumerable<IMessage> messages)
        {
            var messagesList = messages.ToList();
            // Empty batches return before taking the lock.
            if (!messagesList.Any())
            {
                return;
            }

            lock (_messageIdHolder)
            {
                var newList = _messageIdHolder.ToList();
                newList.AddRange(messagesList
                    .Select(arg => new MessageIdHolder()
                    {
                        MessageId = arg.MessageId,
                        Date = arg.Date,
                    }));
                //重複を削除
                newList = newList.Distinct(x => x.MessageId).ToList();
                // The list is cleared and refilled in place rather than replaced, so the object
                // other threads lock on stays the same.
                _messageIdHolder.Clear();

                _messageIdHolder.AddRange(newList
                    .OrderByDescending(arg => arg.Date)
                    .ToList());
            }
        }

        protected virtual IAnalyticsFolderNameResolver GetAnalyticsFolderNameResolver()
        {
            return DependencyManager.Instance.Container.Resolve<IAnalyticsFolderNameResolver>();
        }

        public abstract bool HasMessage(CommonDataStore dataStore, IMessage message);

        public abstract NavigationParameters SetComposerParameter(NavigationParameters parameter);

        public abstract bool IsSendingMessage(IEnumerable<long> messageIds);

        /// <summary>
        /// By default there are no target folders.
        /// </summary>
        public virtual async Task<IList<Tuple<string, IFolder>>> GetMovableFoldersAsync()
        {
            return await Task.FromResult(new List<Tuple<string, IFolder>>());
        }

        public abstract bool CanMoveToOtherFolder { get; }
        public abstract bool IsRefreshEnabled { get; }

        /// <summary>
        /// The next `GetMessagesRx` call will find the cache empty and refill it.
        /// </summary>
        public void ClearCache()
        {
            lock (_messageIdHolder)
            {
                _messageIdHolder.Clear();
            }
        }

        /// <summary>
        /// Only messages that `HasMessage` accepts for this list are considered. When the cache is
        /// empty, all of them are added. Otherwise a message dated before the oldest cached entry
        /// is skipped, because the cache only covers messages down to that date; for example, with
        /// the oldest cached at 5000, a message dated 4000 is left out.
        /// </summary>
        public void NotifyAddMessages(
            CommonDataStore dataStore,
            IList<IMessage> messages)
        {
            // `ToList` evaluates `HasMessage` once, before the lock is taken.
            var hasMessages = messages.Where(arg => HasMessage(dataStore, arg)).ToList();
            if (!hasMessages.Any())
            {
                return;
            }
            lock (_messageIdHolder)
            {
                if (!_messageIdHolder.Any())
                {
                    AddMessageHolder(hasMessages);
                    return;
                }
                var oldest = _messageIdHolder.Min(x => x.Date);
                var addMessageHolder = hasMessages.Where(arg => arg.Date >= oldest);
                AddMessageHolder(addMessageHolder);
            }
        }

        /// <summary>
        /// Every cached entry whose id is among `messages` is removed, including ones `HasMessage`
        /// now rejects. Then only accepted messages no older than the oldest cached entry are
        /// re-added. `oldest` is read before the removal, and `hasMessages` is lazy, so
        /// `HasMessage` runs inside the lock.
        /// </summary>
        public void NotifyUpdateMessages(
            CommonDataStore dataStore,
            IList<IMessage> messages)
        {
            var hasMessages = messages.Where(arg => HasMessage(dataStore, arg));
            var messageIds = new HashSet<long>(messages.Select(arg => arg.MessageId));
            lock (_messageIdHolder)
            {
                if (!_messageIdHolder.Any())
                {
                    AddMessageHolder(hasMessages);
                    return;
                }
                var oldest = _messageIdHolder.Min(x => x.Date);
                _messageIdHolder.RemoveAll(obj => messageIds.Contains(obj.MessageId));
                var addMessageHolder = hasMessages.Where(arg => arg.Date >= oldest);
                AddMessageHolder(addMessageHolder);
            }
        }

        /// <summary>
        /// `RemoveAll` keeps the newest-first order of the remaining entries.
        /// </summary>
        public void NotifyDeleteMessages(IList<long> messageIds)
        {
            lock (_messageIdHolder)
            {
                _messageIdHolder.RemoveAll(obj => messageIds.Contains(obj.MessageId));
            }
        }

        /// <summary>
        /// A move is treated as an update: the ids leave the cache and come back only if
        /// `HasMessage` still accepts them for this list.
        /// </summary>
        public void NotifyMoveMessages(
            CommonDataStore dataStore,
            IList<IMessage> messages)
        {
            NotifyUpdateMessages(dataStore, messages);
        }
    }
}
