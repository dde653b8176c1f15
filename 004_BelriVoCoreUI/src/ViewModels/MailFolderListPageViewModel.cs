/*
 * Presents one account's mail folders as grouped lists and handles creating, editing and deleting
 * folders. The constructor subscribes to the model's group collection and, per group, to its
 * items, and replays every change by index into FolderGroups and its FolderGroup wrappers through
 * the scheduler-bound collection helpers. Navigation drives the model: arriving fresh initializes
 * it with the account from the parameters, returning refreshes it, and leaving resets it. Folder
 * creation and deletion go through dialogs, then hand off to the model and to the settings page.
 * Dispose tears down every subscription collected in _disposable.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Views;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DLToolkit.Forms.Controls;
using Prism;
using Prism.AppModel;
using Prism.Common;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFolderListPageViewModel
        : CustomNavigationViewModelBase, INavigatedAware, IDisposable
    {
        const string LogTag = "MailFolderListPageViewModel";

        /// <summary>
        /// Used for the plain alerts and for the yes/no delete confirmation; entry-style input goes
        /// through EntryAlertService instead.
        /// </summary>
        private IPageDialogService _pageDialogService { get; }

        /// <summary>
        /// Filled by Unity property injection rather than the constructor, so it must be set before
        /// RequestCreateFolderAsync runs, which uses it without a null check.
        /// </summary>
        [Unity.Dependency]
        public IEntryAlertService EntryAlertService { get; set; }
        /// <summary>
        /// Tracks the page only while it is on screen; OnPageDisappeared sets it back to null, and
        /// that null would be what EntryAlertService.DisplayAsync receives if creation were
        /// requested then.
        /// </summary>
        public Page Page { get; private set; }

        /// <summary>
        /// 作成コマンド
        /// </summary>
        public AsyncReactiveCommand CreateFolderCommand { get; }
            = new AsyncReactiveCommand();
        
        /// <summary>
        /// 編集コマンド
        /// </summary>
        public DelegateCommand<FolderItem> EditFolderCommand { get; }

        /// <summary>
        /// 読み込み状態
        /// </summary>
        public ReactiveProperty<bool> IsLoading
            => _model.IsLoading.AddTo(_disposable);

        /// <summary>
        /// フォルダなしメッセージの表示設定
        /// </summary>
        public ReactiveProperty<bool> IsEmptyViewVisible
            => _model.IsEmptyViewVisible.AddTo(_disposable);

        /// <summary>
        /// グループ化されたフォルダリスト
        /// </summary>
        public ReactiveCollection<FolderGroup> FolderGroups { get; }
            = new ReactiveCollection<FolderGroup>();

        /// <summary>
        /// Holds the command subscription, FolderGroups and every group and item change
        /// subscription; it is disposed once, in Dispose(true).
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Set by the first Dispose call; the group-change handler checks it so that notifications
        /// arriving after disposal are ignored.
        /// </summary>
        private bool _disposed { get; set; }

        private IMailFolderListPageModel _model { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///<param name="navigationService">画面遷移サービス</param>
        /// <param name="model">画面モデル</param>
        public MailFolderListPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMailFolderListPageModel model)
            : base(navigationService)
        {
            _model = model;
            _pageDialogService = pageDialogService;

            // フォルダ作成
            CreateFolderCommand.Subscribe(async () => await RequestCreateFolderAsync())
                .AddTo(_disposable);

            EditFolderCommand = new DelegateCommand<FolderItem>(NavigateToFolderSettingsPage);

            // Registering the collection here means disposing _disposable also disposes
            // FolderGroups.
            _disposable.Add(FolderGroups);

            // フォルダの状態の監視開始
            _model.FolderGroups.ToCollectionChanged().Subscribe(changed =>
            {
                if (_disposed)
                    return;

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // The wrapper starts out empty of items; SetFolderGroupHandleChanged then
                        // subscribes to that model group so its items are mirrored into this
                        // wrapper as they arrive.
                        var addGrp = new FolderGroup(this, changed.Value);
                        FolderGroups.InsertOnScheduler(changed.Index, addGrp);
                        SetFolderGroupHandleChanged(changed.Value, addGrp);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        FolderGroups.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        var addGrp2 = new FolderGroup(this, changed.Value);
                        FolderGroups.SetOnScheduler(changed.Index, addGrp2);
                        SetFolderGroupHandleChanged(changed.Value, addGrp2);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        FolderGroups.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        FolderGroups.ClearOnScheduler();
                        break;
                    default:
                        // Any other action is ignored and leaves FolderGroups unchanged.
                        return;
                }
            }).AddTo(_disposable);
        }

        /// <summary>
        /// Same index-for-index mirroring as the group handler, one level down: model items become
        /// FolderItem wrappers inside the given FolderGroup. Unlike the group handler it does not
        /// check _disposed. Its subscription lives in _disposable until the view model is disposed.
        /// </summary>
        private void SetFolderGroupHandleChanged(
            FolderItemGroupModel folderItemGroupModel,
            FolderGroup folderGroup)
        {
            folderItemGroupModel.ToCollectionChanged().Subscribe(changed =>
            {
                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        folderGroup.InsertOnScheduler(
                            changed.Index,
                            new FolderItem(this, changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        folderGroup.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        folderGroup.SetOnScheduler(
                            changed.Index,
                            new FolderItem(this, changed.Value));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        folderGroup.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        folderGroup.ClearOnScheduler();
                        break;
                    default:
                        return;
                }
            }).AddTo(_disposable);
        }

        /// <summary>
        /// 指定した画面から移動してきた際に呼ばれます
        /// </summary>
        /// <param name="parameters">遷移時のパラメータ</param>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Leaving the page clears the model's state, so the next New navigation starts from a
            // fresh Initialize.
            _model.Reset();
        }

        /// <summary>
        /// 画面に移動してきた際に呼ばれます
        /// </summary>
        /// <param name="parameters">遷移時のパラメータ</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // New requires an account in the parameters and throws NotSupportedException without
            // one. Back only refreshes the existing model state, and any other navigation mode
            // does nothing.
            switch (parameters.GetNavigationMode())
            {
                case NavigationMode.New:
                    {
                        if (parameters?.GetAccount() == null)
                            throw new NotSupportedException();

                        _model.Initialize(parameters.GetAccount());
                    }
                    break;

                case NavigationMode.Back:
                    _model.Refresh();
                    break;
            }
        }

        public void OnPageAppeared(Page page)
        {
            Page = page;
        }

        public void OnPageDisappeared(Page page)
        {
            Page = null;
        }

        /// <summary>
        /// [Action/Callback] フォルダ追加に関する入力の受付要求
        /// </summary>
        protected internal virtual async Task RequestCreateFolderAsync()
        {
            // The model decides whether another folder may be created; when it refuses, its reason
            // is shown and the name prompt is never opened.
            var (canCreate, reason) = await _model.CanCreateNewFolderAsync();

            if (!canCreate)
            {
                await _pageDialogService.DisplayAlertAsync(
                        null, reason, AppResources.OK);
                return;
            }

            var alertArgs = new EntryAlertArguments
            {
                Title = AppResources.CreateFolder,
                Placeholder = AppResources.InputFolderName,
                Actions = new[]
                {
                    new EntryAlertArguments.ActionInfo(
                            AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                    new EntryAlertArguments.ActionInfo(
                            AppResources.Cancel, EntryAlertArguments.ActionCode.Negative)
                }
            };

            // Shows the name prompt with OK mapped to Positive and Cancel to Negative; only
            // Positive proceeds.
            var result = await EntryAlertService
                    .DisplayAsync(Page, alertArgs);

            if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
            {
                // The model returns either the new folder or an error text. If the folder is null
                // and there is an error, the error is shown and the whole flow restarts. If both
                // are null, the method simply returns.
                var (requestedFolder, error) = await _model.CreateFolderAsync(result.Body);

                if (requestedFolder == null)
                {
                    if (error != null)
                    {
                        await _pageDialogService.DisplayAlertAsync(
                                "", error, AppResources.OK);

                        // 再度表示
                        await RequestCreateFolderAsync();
                    }

                    return;
                }

                // On success the user goes straight to the settings page for the new folder, using
                // the same parameter bundling as editing.
                var param = _model.BundleParameters(requestedFolder);
                await NavigationService
                        .NavigateAsync("MailFolderSettingsPage", param);

            }
        }

        /// <summary>
        /// [Action/Callback] フォルダ編集画面に遷移
        /// </summary>
        /// <param name="folder">フォルダ</param>
        protected virtual void NavigateToFolderSettingsPage(FolderItem folder) =>
            NavigateToFolderSettingsPage(folder.Folder);

        /// <summary>
        /// The navigation task is not awaited, so this method returns before the settings page is
        /// shown.
        /// </summary>
        internal void NavigateToFolderSettingsPage(IFolder folder)
        {
            var param = _model.BundleParameters(folder);
            NavigationService
                    .NavigateAsync("MailFolderSettingsPage", param);
        }

        /// <summary>
        /// [Action/Callback] フォルダ削除に関する操作の受付要求
        /// </summary>
        internal async Task DeleteFolderAsync(IFolder folder)
        {
            // The folder name is formatted into both the confirmation title and the message.
            var title = string.Format(AppResources.DeleteFolderTitle, folder.FolderName);
            var message = string.Format(AppResources.DeleteFolderMessage, folder.FolderName);

            var result = await _pageDialogService.DisplayAlertAsync(title, message,
                    AppResources.Delete, AppResources.Cancel);

            if (result)
            {
                // The token source and the dialog live for the whole awaited delete, because the
                // dialog's cancel callback calls cancelAction.Cancel and the token is passed to
                // the model.
                using (var cancelAction = new CancellationTokenSource())
                using (var progressDialog = new CommonProgressDialog())
                {
                    var progressDialogSetting =
                            new ProgressDialogProperty
                            {
                                Title = "",
                                Message = AppResources.DeletingFolder,
                                AllowCancel = true,
                                AllowCancelOnTouchOutside = false,
                                OnCanceled = () => cancelAction.Cancel()
                            };
                    progressDialog.ShowDialog(progressDialogSetting);

                    var delempResult = await _model.DeleteFolderAsync(folder, cancelAction.Token);

                    // Only the two listed error ids produce an alert, shown while the progress
                    // dialog is still up. Success, Cancel and any other id finish silently.
                    switch (delempResult.ErrorId)
                    {
                        case DeleteFolderOperationResult.TrashFoldlerNotFoundError:
                        case DeleteFolderOperationResult.InCompletedMovingMessagesToTrashError:
                            await _pageDialogService.DisplayAlertAsync(
                                    AppResources.FailedDeleteFolder,
                                    delempResult.Message,
                                    AppResources.OK);
                            break;

                        case DeleteFolderOperationResult.Success:
                            break;

                        case DeleteFolderOperationResult.Cancel:
                            break;
                    }

                    // The dialog is hidden only after any failure alert has been dismissed, and
                    // before the using blocks dispose it.
                    progressDialog.HideDialog();
                }
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Runs only if Dispose was never called; Dispose(false) just marks the instance disposed
        /// and touches no managed objects.
        /// </summary>
        ~MailFolderListPageViewModel()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed guard makes repeated calls harmless. With disposing true, it releases
        /// every collected subscription and FolderGroups, then disposes each group wrapper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();

                foreach (var item in FolderGroups)
                    item.Dispose();
            }
        }
        #endregion
    }
}
