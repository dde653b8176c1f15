/*
 * Mirrors a page model's list of mail items into a bindable collection of MailItem wrappers,
 * passes the model's reactive state straight through for binding, and turns user commands into
 * calls on that model. Prism navigation and page callbacks decide when the model subscribes, is
 * initialized for a new list or is reloaded. Each wrapper keeps a weak reference back to this view
 * model and routes tap, delete and flag actions to it. Confirmation dialogs run on the task
 * factory tied to the UI context. One CompositeDisposable collects the collection, the model and
 * every subscription, so a single Dispose releases them together with each wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

using Acr.UserDialogs;
using Prism.Commands;
using Prism.Unity;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Unity.Resolution;

using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.Views;
using BelriVo.Core.Utility;




namespace BelriVo.Core.UI.ViewModels
{
    /// <summary>
    /// Bridges one mail list page to its IMailListPageModel, holds one MailItem wrapper per model
    /// item at the same index, and implements the selection, flag, move, delete, restore and save
    /// actions by checking preconditions, asking the user and then calling the model.
    /// </summary>
    public class MailListPageViewModel : CustomNavigationViewModelBase, INavigationAware, IMultipleSelection, IDisposable
    {
        private const string LOG_TAG = nameof(MailListPageViewModel);


        // メール一覧
        public ReactiveCollection<MailItem> MailItems { get; } = new ReactiveCollection<MailItem>();
        // ビューリフレッシュ中かどうかの状態
        public ReactiveProperty<bool> IsRefreshing => _model.IsRefreshing.AddTo(_disposable);
        // ビューのプルダウンを継続するか否か
        public ReactiveProperty<bool> IsPullToRefreshEnabled => _model.IsPullToRefreshEnabled.AddTo(_disposable);
        /// <summary>
        /// Every read of these pass-through properties registers the model's property with
        /// _disposable again, so disposing this view model also disposes the model's properties.
        /// IsLoading is also read by the navigation callbacks to skip a reload while a load is
        /// running.
        /// </summary>
        public ReactiveProperty<bool> IsLoading => _model.IsLoading.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadingEmpty => _model.IsLoadingEmpty.AddTo(_disposable);
        /// <summary>
        /// ItemTappedAsync reads this to decide between toggling selection and opening the mail.
        /// </summary>
        public ReactiveProperty<bool> IsSelectionMode => _model.IsSelectionMode.AddTo(_disposable);
        public ReactiveProperty<bool> IsSearchResult => _model.IsSearchResult.AddTo(_disposable);
        public ReactiveProperty<bool> IsMessageEmptyTextVisible => _model.IsMessageEmptyTextVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadMoreButtonVisible => _model.IsLoadMoreButtonVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoadMoreEmptyButtonVisible => _model.IsLoadMoreEmptyButtonVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsNoMoreOldMessageTextVisible => _model.IsNoMoreOldMessageTextVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsRetrievePastMessagesFromServer => _model.IsRetrievePastMessagesFromServer.AddTo(_disposable);
        public ReactiveProperty<bool> IsMailListToolbarItemVisible => _model.IsMailListToolbarItemVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSearchResultToolbarItemVisible => _model.IsSearchResultToolbarItemVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSaveMailIconVisible => _model.IsSaveMailIconVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSelectAllIconVisible => _model.IsSelectAllIconVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsRestoreFromTrashIconVisible => _model.IsRestoreFromTrashIconVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMoveToFolderMenuVisible => _model.IsMoveToFolderMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMarkAsReadMenuVisible => _model.IsMarkAsReadMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsMarkAsUnreadMenuVisible => _model.IsMarkAsUnreadMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsSpamReportMenuVisible => _model.IsSpamReportMenuVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsLastItemVisible => _model.IsLastItemVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsShowFlagToSelectedItemVisible => _model.IsShowFlagToSelectedItemVisible.AddTo(_disposable);
        public ReactiveProperty<string> FilterName => _model.FilterName.AddTo(_disposable);
        public ReactiveProperty<string> SearchConditionText => _model.SearchConditionText.AddTo(_disposable);
        public ReactiveProperty<string> Title => _model.Title.AddTo(_disposable);
        public ReactiveProperty<string> TabTitle => _model.TabTitle.AddTo(_disposable);
        public ReactiveProperty<string> MessagesEmptyText => _model.MessagesEmptyText.AddTo(_disposable);
        public ReactiveProperty<string> LoadMoreOldMessagesText => _model.LoadMoreOldMessagesText.AddTo(_disposable);
        public ReactiveProperty<string> NoMoreOldMessagesText => _model.NoMoreOldMessagesText.AddTo(_disposable);

        /// <summary>
        /// Used only by ItemTappedAsync to look up the tapped item's folder; the model receives a
        /// separate new CommonDataStore when it is initialized.
        /// </summary>
        public CommonDataStore DataStore = new CommonDataStore();

        #region Serviceプロパティ
        /// <summary>
        /// Filled by Unity property injection when the container builds this instance, not by
        /// either constructor.
        /// </summary>
        [Unity.Dependency]
        public IEntryAlertService EntryAlertService { get; set; }
        #endregion

        /// <summary>
        /// Set by OnPageAppeared and reset to null by OnPageDisappeared, so it is non-null only
        /// while the page is on screen.
        /// </summary>
        public Page Page { get; private set; }
        protected IPageDialogService _pageDialogService { get; set; }

        #region コマンド関連プロパティ
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<MailItem> ItemSelectedCommand { get; set; }
        public DelegateCommand<MailItem> ItemTappedCommand { get; set; }
        public DelegateCommand ShowSaveFilterAlertCommand { get; set; }
        public DelegateCommand SaveMailCommand { get; set; }
        public DelegateCommand StartMultipleSelectionCommand { get; set; }
        public DelegateCommand SelectAllItemsCommand { get; set; }
        public DelegateCommand AddFlagToSelectedItemCommand { get; set; }
        public DelegateCommand RemoveFlagFromSelectedItemCommand { get; set; }
        public DelegateCommand DeleteSelectedItemCommand { get; set; }
        public DelegateCommand CreateMailCommand { get; set; }
        public DelegateCommand CloseSearchingCommand { get; set; }
        public DelegateCommand RestoreSelectedItemCommand { get; set; }
        public DelegateCommand LoadMoreCommand { get; set; }
        public DelegateCommand MoveToFolderCommand { get; set; }
        public DelegateCommand MarkAsReadCommand { get; set; }
        public DelegateCommand MarkAsUnreadCommand { get; set; }
        public DelegateCommand SpamReportCommand { get; set; }
        #endregion コマンド関連プロパティ

        #region オブジェクト管理系プロパティ
        /// <summary>
        /// Null when the parameterless constructor is used; apart from OnPageAppeared, the members
        /// that touch it use it without a null check.
        /// </summary>
        protected IMailListPageModel _model { get; }
        /// <summary>
        /// Set once by Dispose; the collection subscription and ItemTappedAsync check it so that
        /// nothing more happens after disposal.
        /// </summary>
        internal bool _disposed { get; set; } = false;
        /// <summary>
        /// Bound to the synchronization context that is current when the instance is built, so
        /// StartNew runs the dialog flows on that thread; construction therefore needs a current
        /// SynchronizationContext, because FromCurrentSynchronizationContext throws without one.
        /// </summary>
        protected TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        /// <summary>
        /// Owns the collection, the model and the collection-change subscription, plus every model
        /// property registered through the getters above.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();
        #endregion オブジェクト管理系プロパティ

        /// <summary>
        /// Kept for the Xamarin linker; this constructor only registers MailItems, leaving the
        /// model, services and commands unset.
        /// </summary>
        [Preserve(Conditional = true)]
        public MailListPageViewModel()
        {
            _disposable.Add(this.MailItems);
        }

        /// <summary>
        /// Wires the model's collection to MailItems first, then creates the commands, so items are
        /// mirrored from the moment the model changes.
        /// </summary>
        public MailListPageViewModel(
            IPageDialogService pageDialogService,
            INavigationService navigationService,
            IMailListPageModel model) : base(navigationService)
        {
            _pageDialogService = pageDialogService;

            _model = model;

            _disposable.Add(this.MailItems);
            // Registering the model here means disposing this view model disposes the model as
            // well.
            _disposable.Add(this._model);

            // モデルの更新をBindするようにしてる
            _model.MailItems
                .ToCollectionChanged()
                .Subscribe(changed =>
                {
                    // After disposal, further model changes are ignored, so no new wrappers are
                    // created for a released view model.
                    if (_disposed)
                    {
                        return;
                    }

                    // A null change falls through every case and does nothing.
                    switch (changed?.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // Every model item gets its own wrapper at the same index, which keeps
                            // MailItems aligned one to one with the model list; the OnScheduler
                            // call posts the change to the collection's scheduler rather than
                            // applying it on the notifying thread.
                            MailItems.InsertOnScheduler(changed.Index, new MailItem(this, changed.Value, _pageDialogService, this.NavigationService));
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // Removal goes by index alone, so it relies on the two lists having
                            // stayed aligned.
                            MailItems.RemoveAtOnScheduler(changed.Index);
                            break;
                        case NotifyCollectionChangedAction.Replace:
                            // A replaced model item gets a fresh wrapper instead of updating the
                            // old one.
                            MailItems.SetOnScheduler(changed.Index, new MailItem(this, changed.Value, _pageDialogService, this.NavigationService));
                            break;
                        case NotifyCollectionChangedAction.Move:
                            // Moves use OldIndex as the source and Index as the destination,
                            // keeping the positions in step with the model.
                            MailItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                            break;
                        case NotifyCollectionChangedAction.Reset:
                            // Reset empties the mirrored list; the model's later Add notifications
                            // rebuild it.
                            MailItems.ClearOnScheduler();
                            break;
                    }
                })
                .AddTo(_disposable);

            // Pull-to-refresh asks the model to fetch new mail.
            RefreshCommand = new DelegateCommand(ReceiveNewMessage);
            ItemSelectedCommand = new DelegateCommand<MailItem>(ItemSelected);
            // The async lambdas let DelegateCommand start the task-returning methods; the command
            // itself does not wait for them to finish.
            ItemTappedCommand = new DelegateCommand<MailItem>(async (obj) => await ItemTappedAsync(obj));
            SaveMailCommand = new DelegateCommand(async () => await SaveMail());
            StartMultipleSelectionCommand = new DelegateCommand(StartSelectionMode);
            SelectAllItemsCommand = new DelegateCommand(SelectAllItems);
            AddFlagToSelectedItemCommand = new DelegateCommand(AddFlagToSelectedItemsIfPossible);
            RemoveFlagFromSelectedItemCommand = new DelegateCommand(RemoveFlagFromSelectedItemsIfPossible);
            DeleteSelectedItemCommand = new DelegateCommand(DeleteSelectedItems);
            CreateMailCommand = new DelegateCommand(this.ShowComposerPage);
            RestoreSelectedItemCommand = new DelegateCommand(RestoreSelectedItems);
            LoadMoreCommand = new DelegateCommand(LoadMore);
            MoveToFolderCommand = new DelegateCommand(MoveSelectedItems);
            MarkAsReadCommand = new DelegateCommand(MarkAsReadIfPossible);
            MarkAsUnreadCommand = new DelegateCommand(MarkAsUnreadIfPossible);
            SpamReportCommand = new DelegateCommand(async () => await SpamReport());
        }

        /// <summary>
        /// Pairs with the OnSubscribe calls in OnNavigatedTo and OnNavigatingTo, so the model only
        /// listens while this page is the navigation target.
        /// </summary>
        public virtual void OnNavigatedFrom(NavigationParameters parameters)
        {
            _model.OnUnsubscribe();
        }

        /// <summary>
        /// True only when the parameters carry an accessor whose Tag differs from the current one.
        /// On a first navigation the model's Accessor is null, so any non-null Tag differs and the
        /// model is initialized; returning with the same Tag gives false and falls through to the
        /// reload branches.
        /// </summary>
        private bool CanInitializeModel(NavigationParameters parameters)
        {
            if (parameters == null || parameters.GetMailListPageModelAccessor() == null)
            {
                return false;
            }

            return _model.Accessor?.Tag != parameters.GetMailListPageModelAccessor().Tag;
        }

        /// <summary>
        /// Reloads only on back navigation when nothing is loading; a new accessor always takes
        /// precedence and initializes instead.
        /// </summary>
        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
            _model.OnSubscribe();

            if (CanInitializeModel(parameters))
            {
                // The no-more-old-messages flag from the parameters travels with the accessor into
                // the model.
                _model.Initialize(
                    new CommonDataStore(),
                    parameters.GetMailListPageModelAccessor(),
                    parameters.GetIsNoMoreOldMessage());
            }
            else if (IsLoading.Value == false && parameters != null && parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _model.Reload();
            }
        }

        /// <summary>
        /// Unlike OnNavigatedTo, any navigation without a new accessor reloads when idle, whatever
        /// the mode or parameters. One navigation can reach both callbacks, so OnSubscribe may be
        /// called twice; once this one has initialized the model, the matching Tag stops
        /// OnNavigatedTo from initializing again.
        /// </summary>
        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
            _model.OnSubscribe();

            if (CanInitializeModel(parameters))
            {
                _model.Initialize(
                    new CommonDataStore(),
                    parameters.GetMailListPageModelAccessor(),
                    parameters.GetIsNoMoreOldMessage());
            }
            else if (IsLoading.Value == false)
            {
                _model.Reload();
            }
        }

        public virtual void OnPageAppeared(Page page, bool onPageAppearedCalled)
        {
            // OnPageAppearedの上位クラスの呼び出しにより、2回送信してしまうのを防ぐため
            if (onPageAppearedCalled)
            {
                // The null-conditional covers the whole chain, so with no model the screen name is
                // null; the analytics service is resolved from the global container on each
                // report.
                var screenName = _model?.Accessor.AnalyticsScreenName;
                DependencyManager.Instance.Container.Resolve<IAnalyticsService>().SendScreenView(screenName);
            }

            Page = page;

            if (_model != null)
            {
                // Lets the model know the page is visible; OnPageDisappeared sets it back to
                // false.
                _model.IsPageAppeared = true;
            }
        }

        public virtual void OnPageDisappeared(Page page)
        {
            Page = null;
            // Uses the model without a null check, unlike OnPageAppeared.
            _model.IsPageAppeared = false;
        }

        public void ReceiveNewMessage()
        {
            _model.ReceiveNewMessage();
        }

        public void LoadMore()
        {
            _model.LoadMore();
        }

        private void ItemSelected(MailItem SelectedItem)
        {
        }

        /// <summary>
        /// Either toggles selection or opens the mail, depending on the mode. Disposal of the view
        /// model or of the item stops everything, and in selection mode no navigation happens.
        /// </summary>
        private async Task ItemTappedAsync(MailItem tappedItem)
        {
            if (_disposed || tappedItem.IsDisposed())
            {
                return;
            }

            // 選択モードの場合は単に選択状態を変更する
            if (IsSelectionMode.Value)
            {
                tappedItem.Select();

                // The title is refreshed right after the selection changes so it reflects the new
                // selection.
                _model.UpdateTitle();
                return;
            }

            // The folder lookup supplies the folder type used to tell an editable draft from other
            // mail.
            var folder = await DataStore.GetFolderAsync(tappedItem.FolderId);

            if (tappedItem.Model == null)
            {
                return;
            }

            // Only a DRAFT item that is also in the Drafts folder opens the composer; a draft-kind
            // item in any other folder opens the detail carousel like ordinary mail.
            if (tappedItem.MessageKind == MessageKind.DRAFT && folder.FolderType == FolderType.Drafts)
            {
                await ShowComposerPageForEditAsync(tappedItem);
            }
            else
            {
                // SelectCommand awaits this method, and an AsyncReactiveCommand cannot run again
                // until its task ends, so the delay below also keeps a second tap from starting
                // another navigation during that time.
                await ShowMailDetailPageAsync(tappedItem);
            }

            // 画面遷移アニメーションが遅いのでそれが終わるまで少し待つ
            await Task.Delay(100);
        }

        /// <summary>
        /// Opens the composer on an existing draft; refuses while the draft is being sent, and for
        /// HTML drafts offers only a copy edit after confirmation.
        /// </summary>
        private async Task ShowComposerPageForEditAsync(MailItem tappedItem)
        {
            NavigationParameters navigationParameter = new NavigationParameters();
            // A message still queued for sending cannot be edited, so an alert is shown and
            // nothing opens.
            if (ProtocolTaskManager.IsSendMessageInProgress(new long[] { tappedItem.MessageId }))
            {
                await _pageDialogService.DisplayAlertAsync(string.Empty, AppResources.EditSendingMessageError, AppResources.OK);
                return;
            }

            if (tappedItem.Model.IsHtmlMail.Value)
            {
                // HTML形式の場合、再編集して保存すると、テキスト形式へ変更してしまうので、
                // 念のため注意喚起するアラートを表示して、コピー編集するかキャンセルさせる
                bool isAccept = await _pageDialogService.DisplayAlertAsync(string.Empty, AppResources.HtmlDraftEditConfirm, AppResources.MailDetailCopyEditMenu, AppResources.Cancel);
                // Cancel leaves the list without opening the composer.
                if (!isAccept)
                {
                    return;
                }
                // CopyEdit is the only path for HTML drafts; plain-text drafts use Edit below.
                navigationParameter = _model.GetComposerForEditParameter(tappedItem.Model, MailComposerType.CopyEdit);
            }
            else
            {
                // 下書きを開いて「編集」した場合はEditで値を設定する
                navigationParameter = _model.GetComposerForEditParameter(tappedItem.Model, MailComposerType.Edit);
            }
            // The model returns null when it cannot build parameters, and then no navigation
            // happens.
            if (navigationParameter == null)
            {
                return;
            }
            // Pushes the composer non-modally and without animation.
            await NavigationService.NavigateAsync("MailComposerPage", navigationParameter, false, false);
        }

        private async Task ShowMailDetailPageAsync(MailItem tappedItem)
        {
            // Parameters come from the model; a null result skips navigation.
            var navigationParameter = _model.GetNavigationParameter(tappedItem.Model);

            if (navigationParameter == null)
            {
                return;
            }

            await NavigationService.NavigateAsync("MailDetailCarouselPage", navigationParameter, false, false);
        }

        protected void ShowMainPage()
        {
            // The navigation task is not awaited, so this returns before MainPage is shown.
            NavigationService.NavigateAsync("MainPage", null, null, true);
        }

        /// <summary>
        /// Appends an optional error code in parentheses; for example, message "Failed" with code
        /// 12 shows "Failed(12)".
        /// </summary>
        protected async Task ShowAlertDialog(string title, string message, int? errorCode = null)
        {
            if (errorCode != null)
            {
                message = message + "(" + errorCode + ")";
            }

            await _pageDialogService.DisplayAlertAsync(title, message, AppResources.OK);
        }

        /// <summary>
        /// Saves the selected mails behind a cancellable progress dialog and then shows exactly one
        /// toast, or none when the user cancelled.
        /// </summary>
        internal async Task SaveMail()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.SaveSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            // Computed before the save starts; when false, the partial-failure toast wins over
            // cancellation and over the save result.
            bool IsEnabledDeliveryNote = _model.CanSaveMailAll();

            bool result;
            bool IsCanceled;

            using (var cancelTokenSource = new CancellationTokenSource())
            using (var dialog = new CommonProgressDialog())
            {
                ProgressDialogProperty ProgressProperty = new ProgressDialogProperty()
                {
                    Title = "",
                    Message = AppResources.CopyingMails,
                    AllowCancel = true,
                    AllowCancelOnTouchOutside = false,
                    OnCanceled = () => { cancelTokenSource.Cancel(); }
                };
                dialog.ShowDialog(ProgressProperty);
                result = await _model.SaveMailAsync(cancelTokenSource.Token);
                // Read before the using block disposes the token source, so the cancel state is
                // captured while it is still valid.
                IsCanceled = cancelTokenSource.IsCancellationRequested;
                // The dialog is hidden inside the block, before CommonProgressDialog is disposed.
                dialog.HideDialog();
            }

            // For example, with one unfetched mail selected and the user cancelling, the
            // partial-failure toast still appears and the cancel check is never reached.
            if (!IsEnabledDeliveryNote)
            {
                QLMessage.Show(AppResources.SaveMailPartiallyFailedForUnfetchedMessageOrAttachment);
                return;
            }

            if (IsCanceled)
            {
                return;
            }

            if (result == false)
            {
                QLMessage.Show(AppResources.SaveMailFailAlertMessage);
                return;
            }

            QLMessage.Show(AppResources.SaveMailSuccessMessage);
        }

        public void StartSelectionMode()
        {
            _model.StartSelectionMode();
        }

        public void FinishSelectionMode()
        {
            _model.FinishSelectionMode();
        }

        /// <summary>
        /// With no items at all, a toast explains why nothing was selected instead of calling the
        /// model.
        /// </summary>
        public void SelectAllItems()
        {
            if (!_model.IsMailItemsExist())
            {
                QLMessage.Show(AppResources.NoMessageSelectAllAlertMessage);
                return;
            }

            _model.SelectAllItems();
        }

        /// <summary>
        /// Same guard as SelectAllItems, with the deselect wording.
        /// </summary>
        public void UnselectAllItems()
        {
            if (!_model.IsMailItemsExist())
            {
                QLMessage.Show(AppResources.NoMessageDeselectAllAlertMessage);
                return;
            }

            _model.UnselectAllItems();
        }

        // 選択したメールにフラグをつける
        protected void AddFlagToSelectedItemsIfPossible()
        {
            // Add and Remove share the same no-selection toast.
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.AddRemoveFlagNoFlagSelectedAlertMessage);
                return;
            }

            AddFlagToSelectedItems();
        }

        // 選択したメールからフラグを外す
        protected void RemoveFlagFromSelectedItemsIfPossible()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.AddRemoveFlagNoFlagSelectedAlertMessage);
                return;
            }

            RemoveFlagFromSelectedItems();
        }

        // 選択したメールにフラグをつける
        internal void AddFlagToSelectedItems()
        {
            _model.AddFlagToSelectedItemsAsync();
        }

        // 選択したメールからフラグを外す
        internal void RemoveFlagFromSelectedItems()
        {
            _model.RemoveFlagFromSelectedItemsAsync();
        }

        /// <summary>
        /// メール削除して良いか確認する
        /// </summary>
        /// <param name="item">メール情報</param>
        /// <param name="resolver">メールプロトコル判定</param>
        /// <returns>削除しても問題ないか</returns>
        internal async Task<bool> QueryDeleteItemAsync(MailItem item, IAccountBehaviorResolver resolver)
        {
            if (!_model.CanDeleteItem(item.Model))
            {
                await _pageDialogService.DisplayAlertAsync(string.Empty, AppResources.DeleteSendingMessageError, AppResources.OK);
                return false;
            }

            var acount = await _model.GetAcountAsync(item.Model.AccountId);
            // 削除確認ダイアログが必要
            return (false == await resolver.Resolve(acount).MessageBehavior.IsShowConfirmDeleteDialogAsync(item.FolderId))
                || await _pageDialogService.DisplayAlertAsync(null, ResourceUtil.GetString("RemoveMailConfirmAlertMessage"), AppResources.RemoveMailConfirmAlertAcceptButton, AppResources.Cancel);
        }

        /// <summary>
        /// アイテム削除
        /// </summary>
        internal void DeleteItem(MailItem item, IAccountBehaviorResolver resolver)
        {
            // Starts the delete on the UI-context task factory and returns without waiting;
            // failures in the delete are not reported to the caller.
            _taskFactory.StartNew(() => DeleteItemAsync(item, resolver));
        }

        /// <summary>
        /// Resolves the account's behavior from the item's account and deletes just this one
        /// message id.
        /// </summary>
        internal async Task DeleteItemAsync(MailItem item, IAccountBehaviorResolver resolver)
        {
            // アカウント情報を取得
            var acount = await _model.GetAcountAsync(item.Model.AccountId);
            // 削除処理
            await resolver.Resolve(acount).MessageBehavior.DeleteMessagesAsync(acount, new long[] { item.MessageId });
        }

        /// <summary>
        /// The selection check runs right away; the sending check and the confirmation run later on
        /// the UI-context task factory, and the model deletes only after the user accepts.
        /// </summary>
        internal void DeleteSelectedItems()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.RemoveSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            _taskFactory.StartNew(async () =>
            {
                if (!_model.CanDeleteSelectedItems())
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
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.RestoreSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            // The message is built before StartNew so the lambda captures the final text; in
            // auto-move-to-trash mode a warning is put in front of the usual confirmation.
            string _confirmMessage = ResourceUtil.GetString("RestoreSelectedMailConfirmMessage");

            if (_model.IsAutoMoveToTrashMode)
            {
                _confirmMessage = AppResources.RestoreSelectedAutoMoveToTrashAlertMessage + ResourceUtil.GetString("RestoreSelectedMailConfirmMessage");
            }

            _taskFactory.StartNew(async () =>
            {
                if (await _pageDialogService.DisplayAlertAsync(null, _confirmMessage, AppResources.RestoreSelectedMailConfirmAcceptButton, AppResources.Cancel))
                {
                    _model.RestoreSelectedItems();
                }
            });
        }

        /// <summary>
        /// Offers the selected mails a destination from the accessor's movable folders, or shows a
        /// toast when there are none.
        /// </summary>
        internal void MoveSelectedItems()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.MoveSelectedMailNoMailSelectedAlertMessage);
                return;
            }

            _taskFactory.StartNew(async () =>
            {
                var folders = await _model.Accessor.GetMovableFoldersAsync();
                if (0 < folders.Count)
                {
                    List<IActionSheetButton> buttons = new List<IActionSheetButton>();
                    // The cancel button comes first, followed by one button per folder in the
                    // order the accessor returns them.
                    buttons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }));
                    // Item1 is the button label and Item2 the value handed back to the callback,
                    // which passes it to the IFolder overload of MoveSelectedItems.
                    var foldersButton = folders.Select(arg => ActionSheetButton.CreateButton(arg.Item1, obj => { MoveSelectedItems(obj); }, arg.Item2)).ToArray();
                    buttons.AddRange(foldersButton);
                    await _pageDialogService.DisplayActionSheetAsync(null, buttons.ToArray());
                }
                else
                {
                    QLMessage.Show(AppResources.MoveSelectedMailNoMovableFoldersAlertMessage);
                }
            });
        }

        /// <summary>
        /// Called from an action sheet button with the chosen folder; the model moves the current
        /// selection.
        /// </summary>
        internal void MoveSelectedItems(IFolder dstFolder)
        {
            _model.MoveSelectedItems(dstFolder);
        }

        /// <summary>
        /// Read and unread share this pattern: a toast when nothing is selected, otherwise the
        /// model call.
        /// </summary>
        internal void MarkAsReadIfPossible()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.MarkAsReadNoSelectedAlertMessage);
                return;
            }

            MarkAsRead();
        }

        internal void MarkAsUnreadIfPossible()
        {
            if (!_model.IsSelectedMailItemsExist())
            {
                QLMessage.Show(AppResources.MarkAsUnreadNoSelectedAlertMessage);
                return;
            }

            MarkAsUnread();
        }

        internal void MarkAsRead()
        {
            _model.MarkAsReadAsync();
        }

        internal void MarkAsUnread()
        {
            _model.MarkAsUnreadAsync();
        }

        /// <summary>
        /// SpamReportCommand awaits the task an override returns; this base version finishes
        /// immediately.
        /// </summary>
        public virtual Task SpamReport()
        {
            // 継承先で実装する
            // 戻り値がvoidだと、AsyncCommandに設定できないので、タスクの完了した結果を返しているが違和感がある
            return Task.CompletedTask;
        }

        internal void ShowComposerPage()
        {
            // The model fills in the parameters for a new mail before the composer is pushed; the
            // navigation is not awaited.
            NavigationParameters _parameter = _model.SetComposerParameter(new NavigationParameters());
            NavigationService.NavigateAsync("MailComposerPage", _parameter, false, false);
        }

        /// <summary>
        /// Flips the item's flag and also marks it read. For example, Flagged true gives newStatus
        /// false, so the container clears the flag, sets read, and the remove-flag toast is shown.
        /// The toast is shown right after the change is requested, without waiting for it to
        /// finish. It is reached from MailItem's Task.Run, so it runs on a pool thread.
        /// </summary>
        private void ChangeFlagStatus(MailItem targetMailItem)
        {
            bool newStatus = !targetMailItem.Flagged.Value;
            bool readStatus = true;
            IFlagsContainer container = CreateFlagContainer(targetMailItem, newStatus, readStatus);
            _model.ChangeFlagStatusAsync(new IFlagsContainer[] { container });

            if (newStatus)
            {
                QLMessage.Show(AppResources.AddFlagMessage);
            }
            else
            {
                QLMessage.Show(AppResources.RemoveFlagMessage);
            }
        }

        /// <summary>
        /// Virtual so subclasses can build a different container; the account, message and folder
        /// ids come from the item's model.
        /// </summary>
        internal virtual IFlagsContainer CreateFlagContainer(MailItem item, bool newStatus, bool readStatus)
        {
            return new FlagsContainerBuilder(item.Model.AccountId, item.MessageId, item.Model.FolderId)
                .Flag(newStatus)
                .Read(readStatus)
                .Build();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once, whether it is reached from Dispose or from the finalizer. Managed cleanup
        /// happens only when disposing: the composite goes first, then each wrapper still in
        /// MailItems.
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

        /// <summary>
        /// The finalizer passes false, so it releases nothing managed; only the disposed flag is
        /// set.
        /// </summary>
        ~MailListPageViewModel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Per-row wrapper that exposes the model's values for binding and routes its commands to
        /// the owning view model. The parent is held only weakly, so the rows do not keep the view
        /// model alive.
        /// </summary>
        public class MailItem : IDisposable
        {
            private WeakReference<MailListPageViewModel> _parent;
            public MailItemModel Model { get; set; }

            #region バインディング用データ
            public long MessageId => Model.MessageId;
            public string Name => Model.Name;
            public string Date => Model.Date;
            public string Subject => Model.Subject;
            public MessageKind MessageKind => Model.MessageKind;
            /// <summary>
            /// Unlike the plain pass-throughs above, these use ?., so they yield null once Dispose
            /// has cleared Model; each read also registers the model's property with this item's
            /// _disposable.
            /// </summary>
            public ReactiveProperty<ImageSource> ProfileIcon => Model?.ProfileIcon.AddTo(_disposable);
            public IconImageInfo StatusIcon => Model.StatusIcon;
            public IconImageInfo AttachmentIcon => Model.AttachmentIcon;
            public ReactiveProperty<string> BodyPreview => Model?.BodyPreview.AddTo(_disposable);
            public ReactiveProperty<bool> Read => Model?.Read.AddTo(_disposable);
            public ReactiveProperty<bool> Flagged => Model?.Flagged.AddTo(_disposable);
            public ReactiveProperty<bool> IsSelected => Model?.IsSelected.AddTo(_disposable);
            public ReactiveCommand CreateReplyMailCommand { get; set; }
            public long FolderId => Model.FolderId;

            private INavigationService NavigationService { get; set; }
            private IPageDialogService _pageDialogService { get; set; }
            #endregion

            #region コマンド関連プロパティ
            public AsyncReactiveCommand SelectCommand { get; }
            public Command RemoveCommand { get; }
            public Func<Task<bool>> QueryRemoveFunc { get; }
            public AsyncReactiveCommand FlagCommand { get; }
            #endregion

            #region オブジェクト管理系プロパティ
            private bool _disposed { get; set; } = false;
            private CompositeDisposable _disposable = new CompositeDisposable();
            #endregion

            /// <summary>
            /// Wires the reply, select, remove and flag commands; the model is registered with
            /// _disposable, so disposing the wrapper disposes its model.
            /// </summary>
            public MailItem(MailListPageViewModel parent, MailItemModel model, IPageDialogService pageDialogService, INavigationService navigationService)
            {
                this._parent = new WeakReference<MailListPageViewModel>(parent);
                this.Model = model;
                this._pageDialogService = pageDialogService;
                this.NavigationService = navigationService;

                this.CreateReplyMailCommand = new ReactiveCommand();
                this.CreateReplyMailCommand
                    .Subscribe(async _ =>
                    {
                        if (this.IsDisposed())
                        {
                            return;
                        }
                        //※2020-06-12時点では、詳細で返信作成（単一選択）だけ条件分岐できれば良い
                        var account = await (new AccountManager()).GetAccount(Model.AccountId);
                        var ret = await MailComposerPageViewModelHelper.ShowReplyPatternDialog(this._pageDialogService, this.NavigationService, account, this.MessageId);
                        // Whatever the dialog returns other than reply or forward leaves the read
                        // state untouched.
                        if (ret.IsReply() || ret.IsForward())
                        {
                            // 返信・転送作成する場合は、一覧画面よりメールを選択する必要があり、既読状態になっているはずだが、
                            // Androidでエラーが起こったので、念のため既読化する
                            MailListPageModel.SetReadStatus(new CommonDataStore(), account, MessageId);
                        }
                    })
                    .AddTo(this._disposable);
                _disposable.Add(this.Model);

                // Taps go to the parent's ItemTappedAsync, so selection mode and navigation are
                // decided there.
                SelectCommand = new AsyncReactiveCommand();
                SelectCommand
                    .Subscribe(async (arg) => await SelectSelfAsync())
                    .AddTo(_disposable);

                // RemoveCommand performs the delete; QueryRemoveFunc is the separate confirmation
                // step, which answers false when the item is disposed or its parent is gone.
                RemoveCommand = new Command(RemoveSelf);
                QueryRemoveFunc = GetQueryRemoveSelfTask;

                FlagCommand = new AsyncReactiveCommand();
                FlagCommand
                    .Subscribe(async (arg) => await ChangeFlagStatusAsync())
                    .AddTo(_disposable);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Runs once; when disposing it releases the subscriptions and model, then drops the
            /// parent and model references, so commands that run later find the item disposed.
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
                    this._disposable.Dispose();
                    this._disposable.Clear();
                    this._parent = null;
                    this.Model = null;
                }
            }

            ~MailItem()
            {
                this.Dispose(false);
            }

            private async Task SelectSelfAsync()
            {
                if (IsDisposed())
                {
                    return;
                }

                // TryGetTarget fails once the view model has been collected, and then the tap does
                // nothing.
                if (this._parent != null && this._parent.TryGetTarget(out MailListPageViewModel parent))
                {
                    await parent.ItemTappedAsync(this);
                }
            }

            private void RemoveSelf()
            {
                if (IsDisposed())
                {
                    return;
                }

                // The ?. skips the call when Dispose has already cleared _parent.
                _parent?.Use(p =>
                {
                    p.DeleteItem(this, new AccountBehaviorResolver());
                });
            }

            private Task<bool> GetQueryRemoveSelfTask()
            {
                if (IsDisposed())
                {
                    return Task.FromResult<bool>(false);
                }

                if (this._parent != null && this._parent.TryGetTarget(out MailListPageViewModel parent))
                {
                    // Returns the parent's own confirmation task, so the dialog result decides the
                    // removal.
                    return parent.QueryDeleteItemAsync(this, new AccountBehaviorResolver());
                }
                return Task.FromResult<bool>(false);
            }

            private async Task ChangeFlagStatusAsync()
            {
                // Task.Run moves the flag change off the calling thread, and the disposal check
                // happens inside, at the moment the work actually runs.
                await Task.Run(() =>
                {
                    if (IsDisposed())
                    {
                        return;
                    }

                    _parent?.Use(p =>
                    {
                        p.ChangeFlagStatus(this);
                    });
                });
            }

            /// <summary>
            /// In the shown code this is called only by ItemTappedAsync in selection mode.
            /// </summary>
            internal void Select()
            {
                this.Model.Select();
            }

            internal bool IsDisposed()
            {
                // _disposed is checked first, so after Dispose has set Model to null the || stops
                // before Model is touched.
                return _disposed || this.Model.IsDisposed();
            }
        } // MailItem
    }
}
