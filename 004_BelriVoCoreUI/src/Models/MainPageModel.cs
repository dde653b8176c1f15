/*
 * Builds and keeps the main page's grouped list. InitializeAsync loads the accounts, initializes
 * ItemController, fetches the group models into RawItems and wraps each in a
 * MainPageGroupDisplayModel in Items, then wires sync notifications, account events and a
 * one-second timer. Data-store events arm a countdown on that timer, and when it runs out
 * FetchItemsAsync rebuilds both lists. Account events and sync requests are posted to the
 * synchronization context captured at construction. RawItems, Items and the countdown are guarded
 * by lock(this), and data-store events reach the model only between OnSubscribe and OnUnsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Main;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class MainPageModel: IDisposable, IMainPageModel
    {
        private const string LOG_TAG = "MainPageModel";
        private readonly IFolderCreationModelHelper _folderCreation;
        #region formerly DataContext
        protected internal CommonDataStore DataStore { get; private set; }
        protected internal List<IAccount> AccountList { get; set; }

        [Unity.Dependency]
        public IFolderDisplayResolver FolderDisplayResolver { get; set; }

        [Unity.Dependency]
        public IFilterDisplayResolver FilterDisplayResolver { get; set; }
        [Unity.Dependency]
        public IMainPageItemController ItemController { get; set; }
        public IAccountBehaviorResolver BehaviorResolver { get; set; }
        public ISyncBehavior FolderBehavior { get; set; }

        [Unity.Dependency]
        public INotificationCountUpdater NotificationCountUpdater { get; set; }

        #endregion

        /// <summary>
        /// Virtual so a subclass can supply another creator.
        /// </summary>
        protected virtual MainPageNavigationParametersCreator NavigationParametersCreator { get; set; } =
            new MainPageNavigationParametersCreator();

        public ReactiveCollection<MainPageGroupDisplayModel> Items { get; } =
            new ReactiveCollection<MainPageGroupDisplayModel>();
        /// <summary>
        /// Group models from the last fetch, in the order the controller returned them; Items holds
        /// one wrapper per entry, in the same order.
        /// </summary>
        internal List<MainPageGroupModel> RawItems { get; } = new List<MainPageGroupModel>();

        public ReactiveProperty<bool> IsRefreshing { get; set; } = new ReactiveProperty<bool>();
        public ReactiveProperty<int> NotificationCount { get; } = new ReactiveProperty<int>();
        private AccountManager _accountManager { get; } = new AccountManager();
        private CompositeDisposable _disposable { get; } = new CompositeDisposable();

        private bool _disposed { get; set; }

        private IDataStoreMessagingCenter _messagingCenter { get; } = new DataStoreMessagingCenter();
        private IAccountMessagingCenter _accountMessagingCenter { get; } = new AccountMessagingCenter();
        /// <summary>
        /// FromCurrentSynchronizationContext throws InvalidOperationException when the thread has
        /// no synchronization context, so the model must be constructed on such a thread, typically
        /// the UI thread. Work started through this factory runs back on that context.
        /// </summary>
        private TaskFactory _taskFactory { get; }
            = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        private ReactiveTimer _timer { get; } = new ReactiveTimer(TimeSpan.FromSeconds(1));
        private int _timerCount { get; set; } = -2;

        public MainPageModel()
        {
            // Registering Items here means Dispose releases the collection itself.
            _disposable.Add(Items);
            BehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            FolderBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            _folderCreation = new FolderCreationModelHelper();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Items is registered and the behaviors are
        /// resolved, then replaces the default managers. A null folder helper falls back to the
        /// default one.
        /// </summary>
        protected internal MainPageModel(AccountManager accountManager,
            IDataStoreMessagingCenter dataStoreMessagingCenter,
            IAccountMessagingCenter accountMessagingCenter,
            IFolderCreationModelHelper folderCreationModelHelper = null): this()
        {
            _accountManager = accountManager;
            _messagingCenter = dataStoreMessagingCenter;
            _accountMessagingCenter = accountMessagingCenter;
            _folderCreation = folderCreationModelHelper ?? new FolderCreationModelHelper();
        }

        public void OnSubscribe()
        {
            _messagingCenter.Subscribe(HandleDataStoreEvent);
        }

        public void OnUnsubscribe()
        {
            _messagingCenter.Unsubscribe(HandleDataStoreEvent);
        }

        private void HandleDataStoreEvent(DataStoreEventValue e)
        {
            var eventType = (int)e.EventType;
            // The numeric value of the event type is tested, and only types 0 through 6 schedule a
            // reload; any other type is ignored.
            if (eventType >= 0 && eventType <= 6)
            {
                lock (this)
                {
                    // While the count is 1, 0 or -1 a reload is already pending, so further events
                    // change nothing (a stream of them, as a first sync stores its mail, does not
                    // put the reload off). Once the reload has run (-2), a new event puts it back
                    // to 1. A disposed model's timer is not started again: its first tick would
                    // reach the disposed timer.
                    if (_timerCount < -1 && !_disposed)
                    {
                        _timerCount = 1;
                        _timer.Start();
                    }
                }
            }
        }

        private void HandleAccountEvent(AccountEventValues e)
        {
            // Each case posts its work to _taskFactory, so AccountList changes on the captured
            // context rather than on the thread that raised the event. Other event types are
            // ignored.
            switch (e.Type)
            {
                case AccountEventType.AddAccount:
                {
                    _taskFactory.StartNew(() => AddAccountList(e.Account));
                }
                    break;
                case AccountEventType.UpdateAccount:
                {
                    _taskFactory.StartNew(() => UpdateAccountList(e.Account));
                }
                    break;
                case AccountEventType.DeleteAccount:
                {
                    _taskFactory.StartNew(() => DeleteAccountList(e.Account));
                }
                    break;
                default:
                    break;
            }
        }

        private void AddAccountList(IAccount account)
        {
            AccountList.Add(account);
            ItemController.UpdateAccountList(AccountList);
        }

        protected virtual void UpdateAccountList(IAccount account)
        {
            // Index and value are paired so the matching account can be replaced in place, keeping
            // the list order the controller sees.
            var origin = AccountList
                .Select((value, index) => new {value, index})
                .FirstOrDefault(arg => arg.value.AccountId == account?.AccountId);
            // An account with no match leaves the list and the controller unchanged. The same
            // holds in DeleteAccountList.
            if (origin == null)
            {
                return;
            }
            AccountList[origin.index] = account;
            ItemController.UpdateAccountList(AccountList);
        }

        private void DeleteAccountList(IAccount account)
        {
            var origin = AccountList.FirstOrDefault(arg => arg.AccountId == account?.AccountId);
            if (origin == null)
            {
                return;
            }
            AccountList.Remove(origin);
            ItemController.UpdateAccountList(AccountList);
        }

        public async Task InitializeAsync(CommonDataStore dataStore, IList<IAccount> accountList)
        {
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#Initialize() [start]");
            // SetParameters must finish first, because ItemController.Init gives the controller
            // the store and accounts that FetchItems reads.
            await SetParameters(dataStore, accountList);

            await FetchItemsAsync();
            ClientToServer();

            // IsRefreshing is true while the sync behavior reports a pending count above zero.
            FolderBehavior.SyncNewMessageNotifications
                .Subscribe(arg => IsRefreshing.Value = arg > 0)
                .AddTo(_disposable);
            NotificationCountUpdater.SetSideMenuClosedAction(() =>
            {
                // The side menu can close after this model is disposed, so the reset is skipped
                // then.
                if (!_disposed && NotificationCount != null)
                {
                    NotificationCount.Value = 0;
                }
            });

            _accountMessagingCenter.Subscribe(HandleAccountEvent);

            _timer
                .Subscribe(arg =>
                {
                    lock (this)
                    {
                        // Post-decrement trace after an event sets the count to 1: the first tick
                        // sees 1 and leaves 0, the second sees 0 and leaves -1, and the third sees
                        // -1, leaves -2, stops the timer and reloads. The reload therefore comes
                        // about three seconds after the first event, and -2 lets the next event
                        // arm it again.
                        if (_timerCount-- < 0)
                        {
                            _timer.Stop();

                            // The fetch is posted to the captured context, so the collections
                            // bound to the view change there and not on the timer's thread.
                            _taskFactory.StartNew(async () =>
                            {
                                await TaskUtil.SetStopwatchAsync(LOG_TAG, "FetchItems()", FetchItemsAsync());
                            });
                        }
                    }
                })
                .AddTo(_disposable);
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#Initialize() [end]");
        }

        private async Task SetParameters(CommonDataStore dataStore, IList<IAccount> accountList)
        {
            if (accountList == null)
            {
                // Without a supplied list, every account is loaded from the account manager.
                AccountList = await _accountManager.GetAllAccountAsync();
            }
            else
            {
                // A copy, so later adds and removes by the account handlers leave the caller's
                // list untouched.
                AccountList = accountList.ToList();
            }
            DataStore = dataStore;
            await ItemController.Init(dataStore,
                _accountManager,
                AccountList,
                FolderDisplayResolver,
                FilterDisplayResolver);
        }

        public async Task FetchItemsAsync()
        {
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#FetchItems() [start]");
            Logging.Logging.DebugR(LOG_TAG, "FetchItems called.");
            var models = await ItemController.FetchItems();
            // A null result keeps the previous groups, but their rows are still rebuilt below.
            if (models != null)
            {
                lock (this)
                {
                    // aggregated Model collection.
                    ResetAndAddGroupModels(models);
                }
            }

            lock (this)
            {
                // UpdateAllDisplayItems takes lock(this) again inside; Monitor locks are
                // reentrant, so the nested lock does not block the same thread.
                UpdateAllDisplayItems();
            }
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#FetchItems() [end]");
        }

        private void ResetAndAddGroupModels(IList<MainPageGroupModel> models)
        {
            // The old group models and their wrappers are disposed before being dropped, so their
            // reactive properties are released before the new wrappers take over.
            foreach (var model in RawItems)
            {
                model.Dispose();
            }
            RawItems.Clear();
            RawItems.AddRange(models);

            foreach (var groupModel in Items)
            {
                groupModel.Dispose();
            }
            Items.Clear();
            foreach (var model in models)
            {
                Items.Add(new MainPageGroupDisplayModel(model));
            }
        }

        public void ClientToServer()
        {
            // The sync behavior is resolved from the container on each call rather than taken from
            // FolderBehavior.
            DependencyManager.Instance.Container
                .Resolve<ISyncBehavior>().ClientToServer(AccountList);
        }

        private int GetInsertPositionOnGroupModels(MainPageGroupModel addItem)
        {
            IList<MainPageGroupModel> comparand;
            lock (this)
            {
                // Only the copy is taken under the lock; sorting runs outside it on the snapshot.
                comparand = RawItems.ToList();
            }
            comparand.Add(addItem);
            comparand = ItemController.Sort(comparand).ToList();
            // The index is where the controller's sort places the new group, for example 1 when it
            // falls between the first and second of three existing groups. If the sort's result
            // does not contain it, the last index of the sorted list is returned.
            return comparand.Contains(addItem) ? comparand.IndexOf(addItem) : comparand.Count - 1;
        }

        public void SyncFolder()
        {
            // Both sync checks are posted to the captured context with the current AccountList.
            _taskFactory.StartNew(() => FolderBehavior.CheckNewMessageOnMainPage(AccountList));
        }

        public void SyncPageAppeared()
        {
            _taskFactory.StartNew(() => FolderBehavior.CheckNewMessageOnMainPageAppeared(AccountList));
        }

        public Task<(IFolder, string)> CreateFolderAsync(IAccount account, string folderName)
        {
            return _folderCreation.CreateUserFolderAsync(account, folderName);
        }

        public MainPageNavigationParameters GetMainPageNavigationParameters(
            MainPageItemModel item) => NavigationParametersCreator
            .GetMainPageNavigationParameters(AccountList, FolderDisplayResolver, FilterDisplayResolver, item);

        public MainPageNavigationParameters GetMainPageNavigationParameters(IFolder folder) => 
            NavigationParametersCreator.GetMainPageNavigationParameters(AccountList, folder);

        public MainPageNavigationParameters GetMainPageNavigationParameters(MainPageGroupDisplayModel model) => 
            NavigationParametersCreator.GetMainPageNavigationParameters(AccountList, model);

        public MainPageNavigationParameters GetComposerParameter() => NavigationParametersCreator.GetComposerParameter();

        /// <summary>
        /// NotificationCount is set from the updater's count once the fetch completes.
        /// </summary>
        public virtual async Task UpdateNotificationCountAsync() =>
            NotificationCount.Value = await NotificationCountUpdater.FetchNotificationCountAsync();
        public void UpdateAllDisplayItems()
        {
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#UpdateAllDisplayItems() [start]");
            // The controller returns new rows keyed by group Identifier for every group in
            // RawItems.
            var targetGroupDictionary = ItemController.CreateAllDisplayItems(RawItems);
            UpdateTargetDisplayItemsInternal(targetGroupDictionary);
            PerformanceLogger.LogR($"{nameof(MainPageModel)}#UpdateAllDisplayItems() [end]");
        }

        public void UpdateTargetDisplayItems(int targetIdentifier)
        {
            // Only entries for the target group are built, so the other groups keep their rows.
            var targetGroupDictionary = ItemController.CreateTargetDisplayItems(targetIdentifier, RawItems);
            UpdateTargetDisplayItemsInternal(targetGroupDictionary);
        }

        private void UpdateTargetDisplayItemsInternal(Dictionary<int, IList<MainPageItemModel>> targetGroupDictionary)
        {
            lock (this)
            {
                foreach (var displayModel in Items)
                {
                    // Groups with no entry in the dictionary keep their current rows, and keys
                    // that match no group are ignored.
                    if (targetGroupDictionary.TryGetValue(displayModel.Identifier,
                        out IList<MainPageItemModel> itemModels))
                    {
                        // Clear and AddRange replace the rows in place, so the view keeps the same
                        // group object and only its rows change.
                        displayModel.Clear();
                        displayModel.AddRange(itemModels);
                    }
                }
            }

            // Titles are updated after the lock is released.
            ItemController.UpdateGroupTitle();
        }
        #region dispose pattern
        /// <summary>
        /// Dispose(false) from the finalizer only sets _disposed; every step of the cleanup sits
        /// inside the disposing branch.
        /// </summary>
        ~MainPageModel() => Dispose(false);
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                // The timer is stopped and the handlers removed before the collections are
                // disposed, so no tick or event runs against disposed state. It is stopped under
                // the lock in which an event, on the thread that stored the data, starts it. It is
                // not disposed: a tick already under way on the thread pool would reach its
                // disposed subject and end the process. Its subscription goes with _disposable.
                lock (this)
                {
                    _timer.Stop();
                }
                _messagingCenter.Unsubscribe(HandleDataStoreEvent);
                _accountMessagingCenter.Unsubscribe(HandleAccountEvent);
                _disposable.Dispose();
                lock (this)
                {
                    // Disposed under the lock so a concurrent fetch cannot swap RawItems while its
                    // models are being disposed.
                    foreach (var model in RawItems)
                    {
                        model.Dispose();
                    }
                }
            }
        }
        #endregion
    }
}
