/*
 * Drives the page that edits a mail folder's keyword distribution conditions. The model's
 * KeywordItems are mirrored into FolderKeywordItem wrappers, and rows call back here, by position,
 * to pick a contact or be removed. On a new navigation the model is set up for an account and
 * folder; on entry a blank row is added and saved conditions are restored. Completing the edit
 * cleans up and validates the conditions, then saves them if the folder still exists. It can also
 * apply them to existing mail behind a cancellable progress dialog before going back.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;

using Plugin.Permissions.Abstractions;

using Prism.Commands;

using Prism.Navigation;
using Prism.Services;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Extensions;
using System.Windows.Input;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using Unity;
using BelriVo.Core.UI.Services;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFolderConditionSettingPageViewModel 
        : CustomNavigationViewModelBase, INavigationAware, IDisposable
    {
        private const string LogTag = nameof(MailFolderConditionSettingPageViewModel);
        private bool _disposed = false;
        private readonly IPageDialogService _pageDialogService;
        private readonly IMailFolderConditionSettingPageModel _model;
        /// <summary>
        /// The completion command is enabled only while this model flag is true.
        /// </summary>
        public ReactiveProperty<bool> CanEditFolderComplete => _model.IsRestoreCompleted;
        public ReactiveProperty<string> Title => _model.Title;
        /// <summary>
        /// Every FolderKeywordItem uses this list for its category choices while this view model is
        /// alive.
        /// </summary>
        public ReadOnlyReactiveCollection<CategoryItemModel> AllCategoryModels => _model.CategoryModel.All;
        public ICommand AddKeywordCommand { get; }
        public ICommand ShowHelpCommand { get; }
        public AsyncReactiveCommand EditFolderCompletedCommand { get; }

        private CompositeDisposable _disposable { get; } = new CompositeDisposable();
        public ReactiveCollection<FolderKeywordItem> KeywordItems { get; } = new ReactiveCollection<FolderKeywordItem>();
        public MailFolderConditionSettingPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMailFolderConditionSettingPageModel model) : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _model = model;

            // These model-owned objects are disposed together with this view model, so the model
            // and its properties must not be used after Dispose.
            _disposable.Add(_model);
            _disposable.Add(Title);
            _disposable.Add(AllCategoryModels);
            _disposable.Add(CanEditFolderComplete);
            KeywordItems.AddTo(_disposable);
            // Add, Remove and Reset are applied at the model's index, and Replace and Move are
            // ignored. RemoveKeywordItem and PickContactAsync use an IndexOf here as a model
            // index, so they depend on the model only adding, removing or clearing rows.
            _model.KeywordItems.ToCollectionChanged()
                .Subscribe(changed =>
                {
                    if (_disposed)
                    {
                        return;
                    }

                    switch (changed.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            this.KeywordItems.InsertOnScheduler(changed.Index, new FolderKeywordItem(this, changed.Value));
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            this.KeywordItems.RemoveAtOnScheduler(changed.Index);
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                            this.KeywordItems.ClearOnScheduler();
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                            break;
                    }
                })
                .AddTo(_disposable);

            AddKeywordCommand = new DelegateCommand(AddKeywordItem);
            ShowHelpCommand = new DelegateCommand(async () => { await ShowHelp(); });

            // AsyncReactiveCommand is disabled while an EditCompleted run is in progress and
            // otherwise follows CanEditFolderComplete, so a double tap does not save twice.
            EditFolderCompletedCommand = new AsyncReactiveCommand(CanEditFolderComplete);
            EditFolderCompletedCommand.Subscribe(async () => { await EditCompleted(); })
                            .AddTo(_disposable);
        }

        public void AddKeywordItem()
        {
            _model.AddKeywordItem();
        }

        /// <summary>
        /// If the user cancels, nothing is removed; otherwise the row's index in KeywordItems is
        /// passed to the model.
        /// </summary>
        public async Task RemoveKeywordItem(FolderKeywordItem item)
        {
            if (await _pageDialogService.DisplayAlertAsync(
                    null,
                    ResourceUtil.GetString("FolderDistributionDeleteWordsAlertMessage"),
                    AppResources.Delete,
                    AppResources.Cancel))
            {

                _model.RemoveKeywordItem(this.KeywordItems.IndexOf(item));
            }
        }

        public async Task ShowHelp()
        {
            await _pageDialogService.DisplayAlertAsync(
                        AppResources.Help,
                        ResourceUtil.GetString("FolderDistributionHelpText"),
                        AppResources.Close);
        }

        /// <summary>
        /// A validation failure shows its message and keeps the page open. A missing folder goes
        /// back without saving. After saving, the existing-mail question is asked only when
        /// conditions remain. Answering No, or a finished distribution, goes back; a cancelled one
        /// stays.
        /// </summary>
        public async Task EditCompleted()
        {
            bool shouldGoBack = true;

            // 条件から空白・重複したItemを削除する
            this._model.RemoveDuplicateConditions();
            // 条件の項目不正チェック
            var result = await this._model.CheckEditingValidationAsync();
            if (!result.IsSuccess)
            {
                await _pageDialogService.DisplayAlertAsync(
                    null,
                    result.Message,
                    AppResources.OK);
                return;
            }
            // 対象のフォルダの存在を確認する
            // フォルダが削除された可能性がある
            if (!await this._model.ExistsTargetFolderAsync())
            {
                await NavigationService.GoBackAsync();
                return;
            }

            await this._model.UpdateFolderConditionAsync();
            if (this._model.HasConditions())
            {
                // メール振り分け設定は保存されました。
                // 設定した条件を既存メールにも適応しますか？
                if (await _pageDialogService.DisplayAlertAsync(
                    "",
                    AppResources.SuccessUpdatingDistoributionRule,
                    AppResources.Yes,
                    AppResources.No))
                {
                    shouldGoBack = await ShowCancellationProgressDialog();
                }
            }
            if (shouldGoBack)
            {
                await NavigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// The dialog's cancel callback cancels the token passed to DistributeMessagesAsync, and
        /// the token is checked only after that call returns. A cancel during distribution returns
        /// false, so EditCompleted stays on the page and no completion message is shown. Both the
        /// token source and the dialog are disposed on leaving the using blocks.
        /// </summary>
        private async Task<bool> ShowCancellationProgressDialog()
        {
            using (var cancelTokenSource = new CancellationTokenSource())
            using (var dialog = new CommonProgressDialog())
            {
                var progressDialogProperty = new ProgressDialogProperty()
                {
                    Title = "",
                    Message = AppResources.Distributing,
                    AllowCancel = true,
                    AllowCancelOnTouchOutside = false,
                    OnCanceled = () =>
                    {
                        cancelTokenSource.Cancel();
                    }
                };
                dialog.ShowDialog(progressDialogProperty);
                await this._model.DistributeMessagesAsync(cancelTokenSource.Token);

                if (cancelTokenSource.IsCancellationRequested)
                {
                    return false;
                }

                dialog.HideDialog();
                QLMessage.Show(AppResources.NotifyDistoributeDone);

                return true;
            }
        }

        /// <summary>
        /// Without contacts permission a message is shown and nothing is picked. A row no longer in
        /// KeywordItems (index -1) is ignored; otherwise the model picks a contact for the row at
        /// that index.
        /// </summary>
        public async Task PickContactAsync(FolderKeywordItem item)
        {
            if (!await this.RequestContactsPermissionAsync())
            {
                QLMessage.Show(AppResources.PermissionDeniedForContacts);
                return;
            }
            var index = this.KeywordItems.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            await this._model.PickContactAsync(index);
        }
        /// <summary>
        /// Resolves the permission checker from the container on each call. Being virtual, it can
        /// be overridden in a subclass.
        /// </summary>
        internal virtual async Task<bool> RequestContactsPermissionAsync()
        {
            return await DependencyManager.Instance.Container.Resolve<IPermissionChecker>().RequestPermissionAsync(Permission.Contacts);
        }

        #region INavigationAwareの実装

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Only a new navigation sets up the model. Its parameters must carry a folder id, because
        /// .Value throws when the id is null. A blank row is added before the saved conditions are
        /// restored.
        /// </summary>
        public async void OnNavigatingTo(NavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                var account = parameters.GetAccount();
                var folderId = parameters.GetFolderId();
                await this._model.InitializeProperty(account, folderId.Value);
                this.AddKeywordItem();
                await _model.RestoreConditionsAsync();
            }
        }

        /// <summary>
        /// Coming back from another page adds another blank row and restores the conditions again,
        /// without initializing the model again.
        /// </summary>
        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                this.AddKeywordItem();
                await _model.RestoreConditionsAsync();
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once. _disposable releases the model, its properties, KeywordItems and both
        /// subscriptions, then each keyword row is disposed. The finalizer releases nothing.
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
                foreach (var keyWordItem in this.KeywordItems)
                {
                    keyWordItem.Dispose();
                }
            }
        }

        ~MailFolderConditionSettingPageViewModel()
        {
            Dispose(false);
        }
    }
}
