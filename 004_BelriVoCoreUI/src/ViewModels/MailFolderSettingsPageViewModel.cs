/*
 * Builds and maintains the ordered row list for a mail folder settings page. The rows are, in
 * order: a name header and value, then an optional notification header and value, then a
 * distribution header followed by condition rows or a single empty-message row. Changes to the
 * model's Conditions and IsConditionExists are queued through _taskFactory onto the
 * synchronization context captured at construction. They are then applied to Items at positions
 * offset past the distribution header. Navigation callbacks subscribe, initialize, reload or
 * unsubscribe the model. A deleted folder shows a message and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Forms;
using BelriVo.Core.Common.Utility;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFolderSettingsPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable
    {
        private const string LogTag = nameof(MailFolderSettingsPageViewModel);
        private readonly IPageDialogService _pageDialogService;
        private readonly IFolderNotificationService _folderNotificationService;
        private readonly IMailFolderSettingsPageModel _model;
        private bool _disposed;

        public ReactiveCollection<FolderSettingsItem> Items { get; } = new ReactiveCollection<FolderSettingsItem>();
        /// <summary>
        /// Each getter returns the model's property and also registers it with _disposable, so it
        /// is released with the view model.
        /// </summary>
        public ReactiveProperty<string> FolderName
            => _model.FolderName.AddTo(_disposable);
        public ReactiveProperty<string> Notification
            => _model.Notification.AddTo(_disposable);
        public ReactiveProperty<bool> IsConditionExists
            => _model.IsConditionExists.AddTo(_disposable);
        public ReactiveProperty<bool> IsFolderDeleted
            => _model.IsFolderDeleted.AddTo(_disposable);

        /// <summary>
        /// Set by Unity property injection rather than the constructor.
        /// ShowDialogOfUpdatingFolderNameAsync dereferences it.
        /// </summary>
        [Unity.Dependency]
        public IEntryAlertService EntryAlertService { get; set; }

        public Page Page { get; private set; }

        /// <summary>
        /// Index just after the Name value row. When no such row exists, FirstOrDefault gives null,
        /// IndexOf gives -1, and the result is 0. With the default layout (Name header at 0, Name
        /// value at 1), this is 2.
        /// </summary>
        protected virtual int NotificationHeaderIndexOffset
            => Items.IndexOf(Items.FirstOrDefault(item => item.Type == FolderSettingsItemType.Name && item is FolderSettingsSimpleItem)) + 1;
        /// <summary>
        /// Index just after the Distribution header, and 0 when no header exists. Without
        /// notification rows the header sits at 2, giving 3; with them it sits at 4, giving 5.
        /// </summary>
        protected virtual int DistributionItemIndexOffset
            => Items.IndexOf(Items.FirstOrDefault(item => item.Type == FolderSettingsItemType.Distribution && item is FolderSettingsHeaderItem)) + 1;

        /// <summary>
        /// Tasks started through this factory run on the synchronization context current when the
        /// view model is constructed. FromCurrentSynchronizationContext throws if there is none.
        /// </summary>
        private readonly TaskFactory _taskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        public MailFolderSettingsPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IMailFolderSettingsPageModel model)
            : base(navigationService)
        {
            this._pageDialogService = pageDialogService;
            this._folderNotificationService = DependencyManager.Instance.Container.Resolve<IFolderNotificationService>();
            this._model = model;

            // The model and the row collection are disposed together with the view model's
            // subscriptions.
            this._disposable.Add(this._model);
            this._disposable.Add(this.Items);

            this.Initialize();
        }

        /// <summary>
        /// Unlike the public constructor, this one neither calls Initialize nor registers Items for
        /// disposal, so the caller must call Initialize itself.
        /// </summary>
        internal MailFolderSettingsPageViewModel(IFolderNotificationService notificationService, IMailFolderSettingsPageModel model)
        {
            this._folderNotificationService = notificationService;
            this._model = model;

            this._disposable.Add(this._model);
        }

        internal void Initialize()
        {
            // Folder rows must exist first, because NotificationHeaderIndexOffset locates the Name
            // value row to decide where notification rows go.
            this.InitializeFolderSettingsItems();
            this.InitializeNotificationItems();

            this._model.Conditions.ToCollectionChanged().Subscribe(this.OnConditionsChanged).AddTo(this._disposable);
            this.IsConditionExists.Subscribe(this.OnConditionExistsChanged).AddTo(this._disposable);
            // Reacts to every property change of IsFolderDeleted, but acts only while not disposed
            // and when the value is true.
            this.IsFolderDeleted.PropertyChangedAsObservable().Subscribe(async _ =>
            {
                if (!this._disposed && this.IsFolderDeleted.Value)
                {
                    await this.OnFolderDeletedAsync();
                }
            }).AddTo(this._disposable);
        }
        /// <summary>
        /// Both headers carry an Edit action: renaming through a dialog, or navigating to the
        /// condition page with the model's bundled parameters.
        /// </summary>
        protected virtual void InitializeFolderSettingsItems()
        {
            this.Items.AddRange(new FolderSettingsItem[]
            {
                new FolderSettingsHeaderItem(FolderSettingsItemType.Name, AppResources.FolderName, async () =>
                {
                    await this.ShowDialogOfUpdatingFolderNameAsync();
                }, AppResources.Edit),
                new FolderSettingsSimpleItem(FolderSettingsItemType.Name, this.FolderName),
                new FolderSettingsHeaderItem(FolderSettingsItemType.Distribution, AppResources.FolderDistribution, () => this.NavigationService.NavigateAsync("MailFolderConditionSettingPage", this._model.BundleParameters()), AppResources.Edit)
            });
        }
        internal async Task ShowDialogOfUpdatingFolderNameAsync()
        {
            // The dialog is prefilled with the current folder name.
            var result = await this.EntryAlertService.DisplayAsync(this.Page, new EntryAlertArguments
            {
                Title = AppResources.FolderName,
                Body = this.FolderName.Value,
                Placeholder = AppResources.InputFolderName,
                Actions = new[]
                {
                    new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                    new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative),
                }
            });

            // Any other action code, such as Cancel, ends without changes.
            if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
            {
                var errorMessage = await this._model.UpdateFolderNameAsync(result.Body);
                // A null message means the rename succeeded. Otherwise the error is shown and the
                // dialog reopens. This repeats until the user succeeds or cancels.
                if (errorMessage == null)
                {
                    return;
                }
                await this._pageDialogService.DisplayAlertAsync("", errorMessage, AppResources.OK);
                await this.ShowDialogOfUpdatingFolderNameAsync();
            }
        }

        protected virtual void InitializeNotificationItems()
        {
            // When the notification service is unavailable, no notification rows are added and the
            // distribution header stays at index 2.
            if (!this._folderNotificationService.IsAvailable)
            {
                return;
            }
            // The offset is recomputed on each access. Because the Name value row does not move,
            // the header goes to 2 and the value to 3.
            this.Items.Insert(
                this.NotificationHeaderIndexOffset,
                new FolderSettingsHeaderItem(FolderSettingsItemType.Notification, AppResources.Notifications, async () =>
                    {
                        await this.RequestChangeNotificationAsync();
                    }, AppResources.Edit));
            this.Items.Insert(
                this.NotificationHeaderIndexOffset + 1,
                new FolderSettingsSimpleItem(FolderSettingsItemType.Notification, this.Notification));
        }

        protected virtual async Task RequestChangeNotificationAsync()
        {
            // Only the two listed options change anything. Any other return, such as Cancel, falls
            // through both checks.
            var selected = await this._pageDialogService.DisplayActionSheetAsync(
                AppResources.Notifications,
                AppResources.Cancel,
                null,
                AppResources.FolderNotificationSettingsStandard,
                AppResources.FolderNotificationSettingsFolderSpecific);

            if (AppResources.FolderNotificationSettingsStandard.Equals(selected))
            {
                await this._model.ChangeFolderNotificationStandardAsync();
                return;
            }
            if (AppResources.FolderNotificationSettingsFolderSpecific.Equals(selected))
            {
                await this._model.ChangeFolderNotificationFolderSpecificAsync();
                return;
            }
        }

        internal void OnConditionsChanged(CollectionChanged<(FieldType FieldType, string Text)> arg)
        {
            // Queued rather than run inline, so ConditionsChanged must recheck _disposed when it
            // finally executes.
            this._taskFactory.StartNew(() => this.ConditionsChanged(arg));
        }

        internal void ConditionsChanged(CollectionChanged<(FieldType FieldType, string Text)> arg)
        {
            // An offset of 0 means there is no distribution header, so there is nowhere to place
            // condition rows.
            if (this._disposed || this.DistributionItemIndexOffset == 0)
            {
                return;
            }

            // A null argument yields a null action and reaches the default branch.
            switch (arg?.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // The condition's index is shifted past the header. For example, offset 5 with
                    // Index 1 inserts at 6.
                    this.Items.Insert(
                        this.DistributionItemIndexOffset + arg.Index,
                        new FolderSettingsDistributionItem(FolderSettingsItemType.Distribution, arg.Value.FieldType, arg.Value.Text));
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    // Both the old and new positions are shifted by the same offset. For example,
                    // offset 3, OldIndex 0 and Index 2 moves row 3 to 5.
                    this.Items.Move(this.DistributionItemIndexOffset + arg.OldIndex, this.DistributionItemIndexOffset + arg.Index);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.Items.RemoveAt(this.DistributionItemIndexOffset + arg.Index);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // ToList snapshots the matches first, because removing from Items while
                    // enumerating it would throw.
                    this.Items.Where(item => item is FolderSettingsDistributionItem)
                        .ToList()
                        .ForEach(item => this.Items.Remove(item));
                    break;

                default:
                    break;
            }
        }

        internal void OnConditionExistsChanged(bool exists)
        {
            // Queued on the captured context for the same reason as OnConditionsChanged.
            this._taskFactory.StartNew(() => this.ConditionExistsChanged(exists));
        }

        internal void ConditionExistsChanged(bool exists)
        {
            if (this._disposed)
            {
                return;
            }

            // The empty-message row is identified as the Distribution-typed simple item.
            var msgItem = Items.FirstOrDefault(item => item.Type == FolderSettingsItemType.Distribution && item is FolderSettingsSimpleItem);

            // Adds the empty-message row only when there are no conditions, none is shown yet, and
            // a header exists, which prevents duplicates.
            if (!exists && msgItem == null && this.DistributionItemIndexOffset != 0)
            {
                this.Items.Insert(
                    this.DistributionItemIndexOffset,
                    new FolderSettingsSimpleItem(FolderSettingsItemType.Distribution, AppResources.FolderDistributionEmpty));
            }
            else if (exists && msgItem != null)
            {
                this.Items.Remove(msgItem);
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            // Set before releasing anything, so queued handlers that run afterwards return early.
            this._disposed = true;
            if (disposing)
            {
                this._disposable.Dispose();
                // Each row is disposed separately as well, since it owns its own subscriptions.
                foreach (var item in Items)
                {
                    item.Dispose();
                }
            }
        }
        ~MailFolderSettingsPageViewModel()
        {
            this.Dispose(false);
        }

        internal async Task GoBackPageIfFolderDeletedAsync()
        {
            // Asks the model whether the folder still exists, and leaves the page if it does not.
            if (!await this._model.ExistsTargetFolderAsync())
            {
                await this.OnFolderDeletedAsync();
            }
        }

        internal async Task OnFolderDeletedAsync()
        {
            // Shows the already-deleted message first, then pops this page.
            QLMessage.Show(AppResources.FolderSettingFolderAlreadyDeletedMessage);
            await NavigationService.GoBackAsync();
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            this._model.OnUnsubscribe();
        }

        /// <inheritdoc />
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            this._model.OnSubscribe();
            // Only a fresh navigation initializes the model, using the account and folder id read
            // from the parameters.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                TaskUtil.Wait(() => this._model.InitializeAsync(parameters.GetAccount(), parameters.GetFolderId(), this._folderNotificationService));
            }
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            this._model.OnSubscribe();
            // Returning from another page, such as the condition page, reloads the model instead
            // of reinitializing it.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                TaskUtil.Wait(() => this._model.ReloadAsync());
            }
            // Checked on every arrival, so a folder deleted while the page was hidden still
            // triggers leaving.
            GoBackPageIfFolderDeletedAsync();
        }

        /// <inheritdoc />
        public void OnPageAppeared(Page page)
        {
            // Kept so the name dialog has a page to display on. It is cleared when the page
            // disappears.
            this.Page = page;
        }

        /// <inheritdoc />
        public void OnPageDisappeared(Page page)
        {
            this.Page = null;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
