using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    /// <summary>
    /// Mail list grouped by sender. A tap opens the messages of the group in a MailListPage; in
    /// selection mode it only toggles the selection.
    /// </summary>
    public class MailGroupPageViewModel : CustomNavigationViewModelBase, INavigationAware, IMultipleSelection, IDisposable
    {
        public ObservableCollection<MailGroupItemModel> MailGroupItems => _model.MailGroupItems;

        public ReactiveProperty<string> Title => _model.Title.AddTo(_disposable);
        public ReactiveProperty<string> TabTitle => _model.TabTitle.AddTo(_disposable);
        public ReactiveProperty<string> MessagesEmptyText => _model.MessagesEmptyText.AddTo(_disposable);
        public ReactiveProperty<string> LoadMoreOldMessagesText => _model.LoadMoreOldMessagesText.AddTo(_disposable);
        public ReactiveProperty<string> NoMoreOldMessagesText => _model.NoMoreOldMessagesText.AddTo(_disposable);
        public ReactiveProperty<bool> IsRefreshing => _model.IsRefreshing.AddTo(_disposable);
        public ReactiveProperty<bool> IsPullToRefreshEnabled => _model.IsPullToRefreshEnabled.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoading => _model.IsLoading.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadingEmpty => _model.IsLoadingEmpty.AddTo(_disposable);
        public ReactiveProperty<bool> IsLastItemVisible => _model.IsLastItemVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSelectionMode => _model.IsSelectionMode.AddTo(_disposable);
        public ReactiveProperty<bool> IsSelectAllIconVisible => _model.IsSelectAllIconVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsRestoreFromTrashIconVisible => _model.IsRestoreFromTrashIconVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMoveToFolderMenuVisible => _model.IsMoveToFolderMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMarkAsReadMenuVisible => _model.IsMarkAsReadMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMarkAsUnreadMenuVisible => _model.IsMarkAsUnreadMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSpamReportMenuVisible => _model.IsSpamReportMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMessageEmptyTextVisible => _model.IsMessageEmptyTextVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadMoreButtonVisible => _model.IsLoadMoreButtonVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible => _model.IsLoadMoreEmptyButtonVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsNoMoreOldMessageTextVisible => _model.IsNoMoreOldMessageTextVisible.AddTo(_disposable);

        #region コマンド関連プロパティ
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<MailGroupItemModel> ItemSelectedCommand { get; }
        public DelegateCommand<MailGroupItemModel> ItemTapedCommand { get; }
        public DelegateCommand CreateMailCommand { get; }
        public DelegateCommand StartMultipleSelectionCommand { get; }
        public DelegateCommand SelectAllItemsCommand { get; }
        public DelegateCommand DeleteSelectedItemCommand { get; }
        public DelegateCommand RestoreSelectedItemCommand { get; }
        public DelegateCommand LoadMoreCommand { get; }
        public DelegateCommand MoveToFolderCommand { get; }
        public DelegateCommand MarkAsReadCommand { get; }
        public DelegateCommand MarkAsUnreadCommand { get; }
        public DelegateCommand SpamReportCommand { get; }
        #endregion

        protected IMailGroupPageModel _model { get; }
        protected IPageDialogService _pageDialogService { get; }
        /// <summary>
        /// Captures the SynchronizationContext of the thread that creates the view model.
        /// </summary>
        protected TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private bool _disposed;

        [Preserve(Conditional = true)]
        public MailGroupPageViewModel()
        {
        }

        public MailGroupPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IMailGroupPageModel model) : base(navigationService)
        {
            _pageDialogService = dialogService;
            _model = model;
            _disposable.Add(_model);

            RefreshCommand = new DelegateCommand(() => _model.ReceiveNewMessage());
            ItemSelectedCommand = new DelegateCommand<MailGroupItemModel>(item => { });
            ItemTapedCommand = new DelegateCommand<MailGroupItemModel>(async item => await ItemTappedAsync(item));
            CreateMailCommand = new DelegateCommand(ShowComposerPage);
            StartMultipleSelectionCommand = new DelegateCommand(StartSelectionMode);
            SelectAllItemsCommand = new DelegateCommand(SelectAllItems);
            DeleteSelectedItemCommand = new DelegateCommand(DeleteSelectedItems);
            RestoreSelectedItemCommand = new DelegateCommand(RestoreSelectedItems);
            LoadMoreCommand = new DelegateCommand(() => _model.LoadMore());
            MoveToFolderCommand = new DelegateCommand(MoveSelectedItems);
            MarkAsReadCommand = new DelegateCommand(MarkAsReadIfPossible);
            MarkAsUnreadCommand = new DelegateCommand(MarkAsUnreadIfPossible);
            SpamReportCommand = new DelegateCommand(async () => await SpamReport());
        }

        public virtual void OnNavigatedFrom(NavigationParameters parameters)
        {
            _model.OnUnsubscribe();
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
            OnNavigatingTo(parameters);
        }

        /// <summary>
        /// A new accessor initializes the model; otherwise the list is reloaded when no load is
        /// running.
        /// </summary>
        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
            _model.OnSubscribe();

            var accessor = parameters?.GetMailGroupPageModelAccessor();
            if (accessor != null && !ReferenceEquals(_model.Accessor, accessor))
            {
                _model.Initialize(new CommonDataStore(), accessor);
            }
            else if (_model.IsInitialized && IsLoading.Value == false)
            {
                _model.Reload();
            }
        }

        public virtual void OnPageAppeared(bool isFirstAppearing)
        {
            if (isFirstAppearing && _model?.Accessor != null)
            {
                DependencyManager.Instance.Container.Resolve<IAnalyticsService>().SendScreenView(_model.Accessor.AnalyticsScreenName);
            }

            if (_model != null)
            {
                _model.IsPageAppeared = true;
            }
        }

        public virtual void OnPageDisappeared()
        {
            if (_model != null)
            {
                _model.IsPageAppeared = false;
            }
        }

        private async Task ItemTappedAsync(MailGroupItemModel tappedItem)
        {
            if (_disposed || tappedItem == null)
            {
                return;
            }

            if (IsSelectionMode.Value)
            {
                tappedItem.SetSelected(!tappedItem.IsSelected.Value);
                _model.UpdateTitle();
                return;
            }

            var navigationParameter = _model.GetNavigationParameter(tappedItem);
            if (navigationParameter == null)
            {
                return;
            }

            await NavigationService.NavigateAsync("MailListPage", navigationParameter, false, false);
        }

        public void StartSelectionMode()
        {
            _model.StartSelectionMode();
        }

        public void FinishSelectionMode()
        {
            _model.FinishSelectionMode();
        }

        public void SelectAllItems()
        {
            if (!_model.IsGroupItemsExist())
            {
                QLMessage.Show(AppResources.NoMessageSelectAllAlertMessage);
                return;
            }

            _model.SelectAllItems();
        }

        public void UnselectAllItems()
        {
            if (!_model.IsGroupItemsExist())
            {
                QLMessage.Show(AppResources.NoMessageDeselectAllAlertMessage);
                return;
            }

            _model.UnselectAllItems();
        }

        internal void DeleteSelectedItems()
        {
            if (!_model.IsSelectedGroupItemsExist())
            {
                QLMessage.Show(AppResources.RemoveSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            _taskFactory.StartNew(async () =>
            {
                if (!await _model.CanDeleteSelectedItemsAsync())
                {
                    await _pageDialogService.DisplayAlertAsync(string.Empty, AppResources.DeleteSendingMessageError, AppResources.OK);
                    return;
                }
                if (await _pageDialogService.DisplayAlertAsync(null, ResourceUtil.GetString("RemoveSelectedMailConfirmAlertMessage"), AppResources.RemoveSelectedMailConfirmAlertAcceptButton, AppResources.Cancel))
                {
                    _model.DeleteSelectedItems();
                }
            });
        }

        internal void RestoreSelectedItems()
        {
            if (!_model.IsSelectedGroupItemsExist())
            {
                QLMessage.Show(AppResources.RestoreSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            var confirmMessage = ResourceUtil.GetString("RestoreSelectedMailConfirmMessage");
            if (_model.IsAutoMoveToTrashMode)
            {
                confirmMessage = AppResources.RestoreSelectedAutoMoveToTrashAlertMessage + confirmMessage;
            }

            _taskFactory.StartNew(async () =>
            {
                if (await _pageDialogService.DisplayAlertAsync(null, confirmMessage, AppResources.RestoreSelectedMailConfirmAcceptButton, AppResources.Cancel))
                {
                    _model.RestoreSelectedItems();
                }
            });
        }

        internal void MoveSelectedItems()
        {
            if (!_model.IsSelectedGroupItemsExist())
            {
                QLMessage.Show(AppResources.MoveSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            _taskFactory.StartNew(async () =>
            {
                var folders = await _model.Accessor.GetMovableFoldersAsync();
                if (0 < folders.Count)
                {
                    var buttons = new List<IActionSheetButton>();
                    buttons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }));
                    buttons.AddRange(folders.Select(arg => ActionSheetButton.CreateButton(arg.Item1, obj => { _model.MoveSelectedItems(obj); }, arg.Item2)));
                    await _pageDialogService.DisplayActionSheetAsync(null, buttons.ToArray());
                }
                else
                {
                    QLMessage.Show(AppResources.MoveSelectedMailNoMovableFoldersAlertMessage);
                }
            });
        }

        internal void MarkAsReadIfPossible()
        {
            if (!_model.IsSelectedGroupItemsExist())
            {
                QLMessage.Show(AppResources.MarkAsReadNoSelectedAlertMessage);
                return;
            }

            _model.MarkAsReadAsync();
        }

        internal void MarkAsUnreadIfPossible()
        {
            if (!_model.IsSelectedGroupItemsExist())
            {
                QLMessage.Show(AppResources.MarkAsUnreadNoSelectedAlertMessage);
                return;
            }

            _model.MarkAsUnreadAsync();
        }

        /// <summary>
        /// The standard edition has no spam report; subclasses implement it.
        /// </summary>
        public virtual Task SpamReport()
        {
            return Task.CompletedTask;
        }

        internal void ShowComposerPage()
        {
            var parameter = _model.SetComposerParameter(new NavigationParameters());
            NavigationService.NavigateAsync("MailComposerPage", parameter, false, false);
        }

        public void Dispose()
        {
            Dispose(true);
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
                _disposable.Dispose();
            }
        }

        public bool IsDisposed()
        {
            return _disposed;
        }
    }
}
