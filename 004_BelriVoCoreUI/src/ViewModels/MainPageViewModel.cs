/*
 * Drives the main page by mirroring the model's group collection into Items as MainPageGroup
 * wrappers, index for index. Its commands lead to navigation or model calls. The collection
 * subscriptions are created in OnNavigatingTo for a new navigation, or in OnNavigatedTo when
 * returning back. OnNavigatedFrom tears them down and calls _model.OnUnsubscribe. Every change in
 * Items flows back through UpdateTargetSectionItems, which asks the model to refresh the matching
 * section. Page is non-null only between OnPageAppeared and OnPageDisappeared, and the
 * folder-creation dialog depends on it.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.UpdateNotification;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Views;
using BelriVo.Core.Utility;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Unity;
using System.Collections.Specialized;

#pragma warning disable CA1063 // CA1063 の修正を実装する
#pragma warning disable CA1034 // ネストされた型は表示されません
#pragma warning disable CA1303 // 定数をローカライズ可能な文字列にする

namespace BelriVo.Core.UI.ViewModels
{
    public class MainPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable, INotificationCountGetter, IApplicationLifecycleAware
    {
        #region private constants

        private const string LOG_TAG = nameof(MainPageViewModel);

        #endregion

        #region private members

        /// <summary>
        /// Gathers the model, Items, the tap subscription and the collection subscriptions, so
        /// Dispose(bool) releases them in one call.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        private readonly IPageDialogService _pageDialogService;

        private IMailFilterConditionSettingPageViewModelHelper _filterConditionHelper;

        #endregion

        #region private properties

        private IMainPageModel _model { get; }

        #endregion

        #region public properties

        [Unity.Dependency]
        public IEntryAlertService EntryAlertService { get; set; }

        /// <summary>
        /// Set by OnPageAppeared and cleared by OnPageDisappeared. While it is null,
        /// ShowDialogOfCreatingFolderAsync returns without showing anything.
        /// </summary>
        public Page Page { get; private set; }

        public AsyncReactiveCommand<IMainPageItem> ItemTappedCommand { get; } = new AsyncReactiveCommand<IMainPageItem>();

        public DelegateCommand RefreshCommand { get; }

        public DelegateCommand<IMainPageItem> ItemSelectedCommand { get; set; }

        public DelegateCommand CreateMailCommand { get; set; }

        public DelegateCommand SearchMailCommand { get; set; }

        public ReactiveCollection<MainPageGroup> Items { get; } = new ReactiveCollection<MainPageGroup>();

        /// <summary>
        /// Each read registers the model's property in _disposable, so it is disposed with this
        /// view model.
        /// </summary>
        public ReactiveProperty<bool> IsRefreshing => _model.IsRefreshing.AddTo(_disposable);

        /// <summary>
        /// Subscription from _model.Items to HandleChanged. A subscribing navigation replaces it,
        /// and OnNavigatedFrom disposes it.
        /// </summary>
        public IDisposable ItemCollectionChanged { get; set; }

        private IDisposable ViewModelItemCollectionChanged { get; set; }

        public ReactiveProperty<int> NotificationCount => _model.NotificationCount.AddTo(_disposable);

        private bool _disposed { get; set; }

        internal CommonDataStore DataStore { get; set; }

        /// <summary>
        /// Makes OnPageAppeared call _model.SyncPageAppeared only on the first appearance of this
        /// instance.
        /// </summary>
        private bool _isDisplayed { get; set; }

        #endregion

        #region constructor

        [Preserve(Conditional = true)]
        public MainPageViewModel()
        {
            _disposable.Add(Items);
        }

        public MainPageViewModel(INavigationService navigationService, IMainPageModel model, IPageDialogService pageDialogService, ISyncMessageOnMainPageAppeared mainPageAppeared, IMailFilterConditionSettingPageViewModelHelper filterConditionHelper) : base(navigationService)
        {
            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}() [start]");

            _model = model;
            _filterConditionHelper = filterConditionHelper;
            // The view model owns the model from here on, and disposing _disposable disposes it.
            _disposable.Add(_model);

            _pageDialogService = pageDialogService;

            _disposable.Add(Items);

            DataStore = new CommonDataStore();

            RefreshCommand = new DelegateCommand(Refresh);

            ItemSelectedCommand = new DelegateCommand<IMainPageItem>(ItemSelected);

            // Each tap runs ItemTapped asynchronously through the reactive command; the
            // subscription is disposed with the view model.
            ItemTappedCommand.Subscribe(async (arg) => await ItemTapped(arg)).AddTo(_disposable);

            CreateMailCommand = new DelegateCommand(ShowComposerPage);

            SearchMailCommand = new DelegateCommand(ShowMailFilterConditionSettingPage);

            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}() [end]");
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reacts to every kind of change in Items by refreshing the section identified by the
        /// changed group. Events that carry no group, or that arrive after disposal, are ignored.
        /// </summary>
        private void HandleChangedDisplayItems(CollectionChanged<MainPageGroup> changed)
        {
            try
            {
                if (_disposed || (changed.Value == null))
                {
                    return;
                }

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Reset:
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                        UpdateTargetSectionItems(changed.Value.Identifier);
                        break;
                }
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Replays each change of _model.Items onto Items at the same index, so position n in both
        /// collections always refers to the same group. The *OnScheduler calls apply the change
        /// through the collection's scheduler rather than directly.
        /// </summary>
        private void HandleChanged(CollectionChanged<MainPageGroupDisplayModel> changed)
        {
            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#{nameof(HandleChanged)}() [start]");
            try
            {
                Logging.Logging.DebugR(LOG_TAG, $"{nameof(HandleChanged)}() changed.Action = {changed.Action}, changed.Value = {changed.Value}");

                if (_disposed)
                {
                    Logging.Logging.DebugR(LOG_TAG, $"{nameof(HandleChanged)}() _disposed = true");
                    return;
                }

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Reset:
                        Items.ClearOnScheduler();
                        break;
                    case NotifyCollectionChangedAction.Add:
                        // The lambda captures changed.Value, so this group's edit callback always
                        // opens the page for the display model that created it.
                        Items.InsertOnScheduler(changed.Index, new MainPageGroup(this, changed.Value, () =>
                        {
                            ShowEditPage(changed.Value);
                        }));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        Items.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        Items.SetOnScheduler(changed.Index, new MainPageGroup(this, changed.Value, () =>
                        {
                            ShowEditPage(changed.Value);
                        }));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // OldIndex is the source position and Index is the destination, matching
                        // the model's move.
                        Items.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                }
            }
            finally
            {
                PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#{nameof(HandleChanged)}() [end]");
            }
        }

        private void Refresh()
        {
            _model.SyncFolder();
        }

        private void ItemSelected(IMainPageItem selectedItem)
        {
        }

        /// <summary>
        /// The tapped item's model first decides whether navigation is allowed; if not, its message
        /// is shown and nothing else happens. Otherwise the model's navigation parameters choose
        /// between the folder-creation dialog and a page. Null parameters, or any other transition
        /// type, end without action.
        /// </summary>
        internal async Task ItemTapped(IMainPageItem tappedItem)
        {
            var (canGoToNextPage, message) = await tappedItem.Model.CanGoToNextPageAsync();
            if (!canGoToNextPage)
            {
                await _pageDialogService.DisplayAlertAsync(null, message, AppResources.OK);
                return;
            }

            var navParameters = _model.GetMainPageNavigationParameters(tappedItem.Model);
            if (navParameters == null)
            {
                return;
            }
            if (navParameters.Type == MainPageNavigationParameters.TransitionType.Dialog)
            {
                await ShowDialogOfCreatingFolderAsync(navParameters.Parameters);
            }
            else if (navParameters.Type == MainPageNavigationParameters.TransitionType.Page)
            {
                await NavigationService.NavigateAsync(navParameters.DestinationPageName, navParameters.Parameters, null, true);
            }          
        }

        private void ShowMailFilterConditionSettingPage()
        {
            _filterConditionHelper.ShowMailFilterConditionSettingPageAsync(NavigationService, null);
        }

        private void ShowComposerPage()
        {
            var navigationParameters = _model.GetComposerParameter();
            NavigationService.NavigateAsync(navigationParameters.DestinationPageName, navigationParameters.Parameters, null, true);
        }

        /// <summary>
        /// Opens the page the model assigns to a group's display model. It is used as the callback
        /// of each MainPageGroup built in HandleChanged.
        /// </summary>
        internal void ShowEditPage(MainPageGroupDisplayModel displayModel)
        {
            var navigationParameter = _model.GetMainPageNavigationParameters(displayModel);
            if (navigationParameter == null)
            {
                return;
            }
            NavigationService.NavigateAsync(navigationParameter.DestinationPageName, navigationParameter.Parameters, null, true);
        }

        /// <summary>
        /// Shows a text-entry alert with OK and Cancel; Cancel does nothing. On OK, the folder is
        /// created under the account from parameters, using the typed name. If creation fails with
        /// a message, the message is shown and the dialog reopens recursively for another try. A
        /// failure without a message stops silently. On success, it navigates to the new folder's
        /// page.
        /// </summary>
        internal async Task ShowDialogOfCreatingFolderAsync(NavigationParameters parameters)
        {
            var arguments = new EntryAlertArguments()
            {
                Title = AppResources.CreateFolder,
                Placeholder = AppResources.InputFolderName,
                Actions = new[]
                {
                    new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                    new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative)
                },
            };

            // The dialog service needs a live page to attach to, so nothing is shown while the
            // page is off screen.
            if (Page == null)
            {
                return;
            }
            var actionResult = await EntryAlertService.DisplayAsync(Page, arguments);
            if (actionResult.ActionCode == EntryAlertArguments.ActionCode.Positive)
            {
                var account = parameters.GetAccount();
                string folderName = actionResult.Body;
                var (newFolder, message) = await _model.CreateFolderAsync(account, folderName);
                if (newFolder == null)
                {
                    if (message != null)
                    {
                        await _pageDialogService.DisplayAlertAsync("", message, AppResources.OK);
                        // Each retry awaits the next dialog, so the chain of calls unwinds only
                        // when the user cancels, succeeds, or creation fails without a message.
                        await ShowDialogOfCreatingFolderAsync(parameters);
                    }
                    return;
                }
                var navigationParameter = _model.GetMainPageNavigationParameters(newFolder);
                await NavigationService.NavigateAsync(navigationParameter.DestinationPageName, navigationParameter.Parameters, null, true);
            }
        }

        #endregion

        #region INavigationAware

        /// <summary>
        /// Notifies the sync behavior resolved from the container, then drops both collection
        /// subscriptions. Items stops tracking the model while the page is away.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            DependencyManager.Instance.Container.Resolve<ISyncBehavior>().MakeNewMessageOperationToNonUserOperation();
            ItemCollectionChanged?.Dispose();
            ViewModelItemCollectionChanged?.Dispose();
            _model.OnUnsubscribe();
        }

        /// <summary>
        /// Handles arrival at the page. On back navigation it rebuilds the subscriptions that
        /// OnNavigatedFrom disposed, then starts a fetch without awaiting it. The notification
        /// count is refreshed on every arrival on a background task that is not awaited.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#OnNavigatedTo() [start]");

            _model.OnSubscribe();
            if ((parameters != null) && parameters.GetNavigationMode() == NavigationMode.Back)
            {
                ItemCollectionChanged = _model.Items.ToCollectionChanged().Subscribe(HandleChanged).AddTo(_disposable);
                ViewModelItemCollectionChanged = Items.ToCollectionChanged().Subscribe(HandleChangedDisplayItems).AddTo(_disposable);

                _model.FetchItemsAsync();
            }

            Task.Run(async () =>
            {
                await _model.UpdateNotificationCountAsync();
            });

            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#OnNavigatedTo() [end]");
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#OnNavigatingTo() [start]");
            _model.OnSubscribe();

            // Only a New navigation subscribes here; back navigation is handled in OnNavigatedTo.
            // Both subscriptions exist before InitializeAsync starts, so groups the model adds
            // during initialization already reach HandleChanged.
            if ((parameters != null) && parameters.GetNavigationMode() == NavigationMode.New)
            {
                ItemCollectionChanged = _model.Items.ToCollectionChanged().Subscribe(HandleChanged).AddTo(_disposable);
                ViewModelItemCollectionChanged = Items.ToCollectionChanged().Subscribe(HandleChangedDisplayItems).AddTo(_disposable);

                Task.Run(async () =>
                {
                    // Initialization runs on a background task with a fresh data store and the
                    // account list passed in the navigation parameters.
                    await _model.InitializeAsync(new CommonDataStore(), parameters.GetAccountList());
                });
            }

            PerformanceLogger.LogR($"{nameof(MainPageViewModel)}#OnNavigatingTo() [end]");
        }

        #endregion

        #region IApplicationLifecycleAware

        /// <summary>
        /// Refreshes the notification count in the background whenever the app resumes, without
        /// awaiting it.
        /// </summary>
        public void OnResume()
        {
            Task.Run(async () =>
            {
                await _model.UpdateNotificationCountAsync();
            });
        }

        public void OnSleep()
        {
        }

        /// <summary>
        /// Checks for the update dialog on every appearance, but triggers the model's page-appeared
        /// sync only once per instance. Page is stored last, after both calls.
        /// </summary>
        public virtual void OnPageAppeared(Page page)
        {
            UpdateNotificationDisplayController.ShowUpdateDialogIfNeededAsync(
                page, 
                DataStore,
                AppResources.DoNotDisplayDialogFromNextTime, 
                BelriVo.Core.Resources.AppCoreResources.UpdateNotificationAccept, 
                AppResources.Cancel, BelriVo.Core.Resources.AppCoreResources.UpdateNotificationLocale);

            if (!_isDisplayed)
            {
                _model.SyncPageAppeared();
                _isDisplayed = true;
            }
            this.Page = page;
        }

        public void OnPageDisappeared()
        {
            this.Page = null;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// The model updates the section first, and then every group matching the identifier
        /// rebuilds its items. For example, with target 3, groups whose Identifier is 3 and groups
        /// whose ParentIdentifier is 3 are refreshed, while the others are left alone.
        /// </summary>
        internal void UpdateTargetSectionItems(int targetIdentifier)
        {
            _model.UpdateTargetDisplayItems(targetIdentifier);

            foreach (var item in Items.Where(arg => arg.Identifier == targetIdentifier || arg.ParentIdentifier == targetIdentifier))
            {
                item.SetItems();
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Marks itself disposed first, so later collection events are ignored by the handlers.
        /// Then it releases _disposable and clears and disposes each group in Items. This happens
        /// only on the Dispose() path.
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
                _disposable.Dispose();
                foreach (var group in Items)
                {
                    group.Clear();
                    group.Dispose();
                }
            }
        }

        #endregion

        #region Finalizer

        ~MainPageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
