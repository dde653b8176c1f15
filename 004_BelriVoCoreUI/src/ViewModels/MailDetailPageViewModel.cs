/*
 * Presents one mail message by wrapping an IMailDetailPageModel: most reactive properties are
 * passed straight through from the model, while the model's detail item collection is mirrored
 * into a UI collection of MailDetailItem wrappers. The constructor wires three subscriptions: the
 * collection mirror, a delayed reload event raised when data loading ends, and a copy of the
 * model's flag state. Those subscriptions, the model and the exposed properties all go into one
 * CompositeDisposable, which Dispose releases before disposing each wrapped item. Navigation
 * callbacks check the incoming parameters, start the model on forward navigation and tell an
 * optional owning carousel view model to subscribe or unsubscribe. The command methods save,
 * reply, flag, delete and compose by delegating to the model or composer helpers, and report
 * results through dialogs or QLMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using BelriVo.Core.UI.CustomViews;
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
using Xamarin.Forms;

namespace BelriVo.Core.UI.ViewModels
{
    /// <summary>
    /// Inherits navigation support from CustomNavigationViewModelBase, whose NavigationService is
    /// used by every navigation and action sheet call below.
    /// </summary>
    public class MailDetailPageViewModel : CustomNavigationViewModelBase, IMailDetailPageViewModel
    {
        private const string LOG_TAG = nameof(MailDetailPageViewModel);

        public const string NAVIGATE_PAGE_NAME = "MailDetailPage";

        private IPageDialogService _pageDialogService;

        public IMailDetailPageModel Model { get; }
        public event MailDetailPageReloadDetailItemsEvent ReloadDetailItemsEvent;

        /// <summary>
        /// Each read returns the model's own property and registers it with _disposable, so it is
        /// released together with this view model; the other expression-bodied properties below
        /// work the same way.
        /// </summary>
        public ReactiveProperty<bool> IsDataLoading => Model.IsDataLoading.AddTo(_disposable);

        public DelegateCommand ToggleAddressDetailVisiblityCommand { set; get; }

        /// <summary>
        /// Set once by Dispose(bool) and checked by the asynchronous callbacks so they do nothing
        /// after disposal.
        /// </summary>
        private bool _disposed { get; set; }
        /// <summary>
        /// Kept index-aligned with Model.DetailItems by the subscription in the constructor,
        /// holding one MailDetailItem wrapper per model item.
        /// </summary>
        public ReactiveCollection<MailDetailItem> DetailItems { get; } = new ReactiveCollection<MailDetailItem>();
        public ReactiveProperty<MessageKind> Kind => Model.Kind.AddTo(_disposable);
        /// <summary>
        /// A separate property rather than a pass-through; it is fed from Model.IsFlagged and read
        /// by FlagMail to decide the new state.
        /// </summary>
        public ReactiveProperty<bool> Flagged { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<ImageSource> ProfileIcon => Model.ProfileIcon.AddTo(_disposable);
        public ReactiveProperty<string> Subject => Model.Subject.AddTo(_disposable);
        public ReactiveProperty<string> SimpleDate => Model.SimpleDate.AddTo(_disposable);
        public ReactiveProperty<string> FromDisplayName => Model.FromDisplayName.AddTo(_disposable);
        public ReactiveProperty<IAddress> FromAddress => Model.FromAddress.AddTo(_disposable);
        public ReactiveProperty<string> DestinationsName => Model.DestinationsName.AddTo(_disposable);
        public ReactiveProperty<string> From => Model.From.AddTo(_disposable);
        public ReactiveProperty<string> To => Model.To.AddTo(_disposable);
        public ReactiveProperty<string> Cc => Model.Cc.AddTo(_disposable);
        public ReactiveProperty<string> Bcc => Model.Bcc.AddTo(_disposable);
        public ReactiveProperty<string> Date => Model.Date.AddTo(_disposable);
        public ReactiveProperty<string> StatusIcon => Model.StatusIcon.AddTo(_disposable);
        public ReactiveProperty<string> AttachmentIcon => Model.AttachmentIcon.AddTo(_disposable);
        public ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailFromActionData => Model.AddressDetailFromActionData.AddTo(_disposable);
        public ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailActionData => Model.AddressDetailActionData.AddTo(_disposable);
        public ReactiveProperty<bool> IsAddressDetailVisible => Model.IsAddressDetailVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsAddressDetailCcVisible => Model.IsAddressDetailCcVisible.AddTo(_disposable);
        public ReactiveProperty<bool> IsAddressDetailBccVisible => Model.IsAddressDetailBccVisible.AddTo(_disposable);

        public DelegateCommand<IAddress> AddressActionCommand { protected set; get; }
        public DelegateCommand<IAddress> SenderActionCommand { protected set; get; }

        public ReactiveProperty<DetailMessageSource> WebViewSource => Model.WebViewSource.AddTo(_disposable);
        public ReactiveProperty<IMessageBodyWebViewSettings> WebViewSettings => Model.WebViewSettings.AddTo(_disposable);
        public ReactiveProperty<bool> IsLoading => Model.IsLoading.AddTo(_disposable);
        /// <summary>
        /// Only the four-argument constructor sets this, so it is null otherwise and is always used
        /// with a null-conditional call.
        /// </summary>
        internal IMailDetailCarouselPageViewModel owner { get; }
        public System.Windows.Input.ICommand OnLinkClickedCommand { get; private set; }

        /// <summary>
        /// Field initializers run before any constructor body, so this exists by the time the
        /// constructors add items to it.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();

        [Preserve(Conditional = true)]  //Xamarinのビルドで使われていないメソッドを切り落とさない保護属性
        public MailDetailPageViewModel()
        {
            DetailItems.AddTo(_disposable);
        }

        /// <summary>
        /// Runs the three-argument constructor first, so all subscriptions exist before the owner
        /// is assigned.
        /// </summary>
        public MailDetailPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMailDetailPageModel model, IMailDetailCarouselPageViewModel mailDetailCarouselPageViewModel)
            : this(navigationService, pageDialogService, model)
            => owner = mailDetailCarouselPageViewModel;

        public MailDetailPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMailDetailPageModel model)
            : base(navigationService)
        {
            _pageDialogService = pageDialogService;

            Model = model;

            DetailItems.AddTo(_disposable);

            _disposable.Add(Model);    //IDisposeの解放

            // Replays each change of the model collection at the same index on DetailItems through
            // the scheduler-aware helpers. For example, an Add at index 2 in the model inserts a
            // new wrapper at index 2 here, and a Move from OldIndex 0 to Index 3 moves the wrapper
            // the same way. The indexes only match while nothing else edits DetailItems.
            Model
                .DetailItems
                .ToCollectionChanged()
                .Subscribe(changed =>
                {
                    // Changes that arrive after disposal are dropped, so nothing is inserted into
                    // a collection whose items were already disposed.
                    if (_disposed)
                    {
                        return;
                    }
                    switch (changed.Action)
                    {
                        case NotifyCollectionChangedAction.Reset:
                            DetailItems.ClearOnScheduler();
                            break;

                        case NotifyCollectionChangedAction.Add:
                            // Add and Replace build a fresh wrapper through the overridable
                            // factory; Remove and Move reuse the existing wrappers.
                            DetailItems.InsertOnScheduler(changed.Index, CreateMailDetailItem(changed.Value, this, _pageDialogService));
                            break;

                        case NotifyCollectionChangedAction.Replace:
                            DetailItems.SetOnScheduler(changed.Index, CreateMailDetailItem(changed.Value, this, _pageDialogService));
                            break;

                        case NotifyCollectionChangedAction.Remove:
                            DetailItems.RemoveAtOnScheduler(changed.Index);
                            break;

                        case NotifyCollectionChangedAction.Move:
                            DetailItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                            break;
                    }
                })
                .AddTo(_disposable);

            // TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException
            // when the current thread has no SynchronizationContext, so the view model must be
            // built on a thread that has one.
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();  // UIスレッドで動作させたかったので

            // Each time IsDataLoading reports false, the code waits 100 ms and then raises
            // ReloadDetailItemsEvent on the captured scheduler.
            IsDataLoading.Where(b => !b).Subscribe(b =>
            {
                Task.Delay(100).ContinueWith(t =>
                {
                    // The view model may be disposed during the 100 ms delay, so the event is
                    // skipped then.
                    if (_disposed)
                    {
                        return;
                    }
                    ReloadDetailItemsEvent?.Invoke();
                }, scheduler);
            }).AddTo(_disposable);

            Model.IsFlagged.ToReactiveProperty().Subscribe(isFlaged =>
            {
                Flagged.Value = isFlaged;
            }).AddTo(_disposable);

            // The address and sender commands forward to overridable methods, so subclasses change
            // the behaviour without rewiring the commands.
            ToggleAddressDetailVisiblityCommand = new DelegateCommand(ToggleAddressDetailVisiblity);

            SenderActionCommand = new DelegateCommand<IAddress>(async (arg) =>
            {
                await SenderAction(arg);
            });

            AddressActionCommand = new DelegateCommand<IAddress>(async (arg)=>
            {
                await AddressAction(arg);
            });

            // Exposed as a plain ICommand, but the command is a DelegateCommand<Uri>, so the bound
            // parameter has to be a Uri.
            OnLinkClickedCommand = new DelegateCommand<Uri>(async (obj) =>
            {
                await OnLinkClicked(obj);
            });
        }

        /// <summary>
        /// Factory hook that lets subclasses supply their own MailDetailItem type for the mirrored
        /// collection.
        /// </summary>
        protected virtual MailDetailItem CreateMailDetailItem(MailDetailItemModel model, MailDetailPageViewModel viewModel, IPageDialogService pageDialogService)
            => new MailDetailItem(model, viewModel, pageDialogService);

        private string GetFromDetailDisplayName(IAddress address)
            => String.IsNullOrEmpty(address.DisplayName) ? address.Address : $"{address.DisplayName}  {address.Address}";

        #region IDispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set before any release, so a repeated call returns at once. On the finalizer
        /// path (disposing false) only the flag is set and no managed objects are touched.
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

                // Runs after the subscriptions are disposed, so the mirror can no longer add
                // wrappers while they are being disposed.
                foreach (var disposable in DetailItems)
                {
                    disposable.Dispose();
                }
            }
        }

        ~MailDetailPageViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region INavigationAware Methods
        public virtual NavigationParameters GetMailListTabbedPageParameters()
        {
            return Model.GetMailListTabbedPageParameters();
        }
        #endregion

        #region INavigatedAware Methods
        /// <summary>
        /// Writes the current message id and account into the outgoing parameters, so the page
        /// being returned to receives them.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            parameters.SetMessageId(Model.MessageId);
            parameters.SetAccount(Model.Account);
            owner?.OnUnsubscribe();
        }
        #endregion

        #region INavigatingAware Methods
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // A fresh navigation must carry both an account and a message id; the exception raised
            // has no parameter name.
            if (parameters.GetNavigationMode().Equals(NavigationMode.New))
            {
                if (parameters.GetAccount() is null || parameters.GetMessageId() is null)
                {
                    throw new ArgumentNullException();
                }
            }

            owner?.OnSubscribe();

            // Back navigation skips Initialize, so the model keeps the state it had when the user
            // left.
            if (!parameters.GetNavigationMode().Equals(NavigationMode.Back))
            {
                Model.Initialize();
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // With null parameters both setters receive null.
            SetIsNavigateFromNotification(parameters?.GetIsNavigateFromNotification());
            SetIsOpenByNotification(parameters?.GetIsOpenByNotification());
        }
        #endregion

        #region public Command Methods
        public async Task SaveMail()
        {

            // Saving needs the body and attachments to be fetched; otherwise an error dialog is
            // shown and nothing is saved.
            if (!Model.CanSaveMail())
            {
                await ShowAlertDialog(AppResources.Error, AppResources.UnfetchedBodyOrAttachmentsErrorAlertDialogText);
                return;
            }

            // The save runs on a thread-pool task, and the returned list is checked afterwards.
            var saveMessages = await Task.Run(async () =>
            {
                return await Model.SaveMailAsync();
            });

            // A null list compares as false here, so only a non-null empty list shows the save
            // error; anything else shows the success message.
            if (saveMessages?.Count < 1)
            {
                await ShowAlertDialog(AppResources.Error, AppResources.SaveMailErrorAlertDialogText);
                return;
            }

            QLMessage.Show(AppResources.SaveMailStorage);
        }

        private async Task ShowAlertDialog(string title, string message, int? errorCode = null)
        {
            if (errorCode.HasValue)
            {
                // For example, message "Failed" with error code 5 becomes "Failed(5)".
                message += "(" + errorCode.ToString() + ")";
            }
            await _pageDialogService.DisplayAlertAsync(title, message, AppResources.OK);
        }

        public async Task CreateReplyMail()
        {
            await MailComposerPageViewModelHelper.ShowReplyPatternDialog(_pageDialogService, NavigationService, Model.Account, Model.MessageId);
        }

        public async Task ComposeMailWithAddress(IList<string> address)
        {
            // Starts a new composer with no source message and fills the To list from the given
            // addresses, navigating without modal presentation or animation.
            var parameters = MailComposerPageViewModelHelper.GetMailComposerParameters(MailComposerType.New, null, null);
            parameters.SetMailToListAddress(address);
            await NavigationService.NavigateAsync("MailComposerPage", parameters, false, false);
        }

        public void FlagMail()
        {
            // The flag is inverted from the local Flagged copy. Persistence and the toast happen
            // only when SetFlagStatus returns true, and the toast text follows the model's
            // resulting flag value.
            if (Model.SetFlagStatus(!Flagged.Value, null))
            {
                Model.UpdateFlagStatusOnDataStore();
                if (Model.IsFlagged.Value)
                {
                    QLMessage.Show(AppResources.AddFlagMessage);

                }
                else
                {
                    QLMessage.Show(AppResources.RemoveFlagMessage);
                }
            }
        }

        public async Task DeleteMail()
        {
            await DeleteMailInternalAsync();
        }

        internal async Task DeleteMailInternalAsync()
        {
            // The same resolver decides whether to confirm and then performs the delete.
            var accountBehaviorResolver = new AccountBehaviorResolver();
            // The confirmation appears only when the model asks for it; choosing cancel returns
            // without deleting.
            if (await Model.IsShowConfirmDeleteDialogAsync(accountBehaviorResolver))
            {
                if (!await _pageDialogService.DisplayAlertAsync(null, ResourceUtil.GetString("RemoveMailConfirmAlertMessage"), AppResources.RemoveMailConfirmAlertAcceptButton, AppResources.Cancel))
                {
                    return;
                }
            }

            await Model.ExecuteDeleteMessageAsync(accountBehaviorResolver, Model.MessageId);
        }

        public void CreateMailCopyEdit()
        {
            MailComposerPageViewModelHelper.ShowMailConposerPageFromCopyEdit(NavigationService, Model.Account, Model.MessageId);
        }
        #endregion

        #region Prublic Method

        /// <summary>
        /// アドレス押下時の動作
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        protected virtual async Task SenderAction(IAddress address)
        {
            // The base implementation does nothing; subclasses override it to react to a tap on
            // the sender.
            await Task.Run(() =>
            {

            });
        }

        protected virtual async Task AddressAction(IAddress address)
        {
            var mailto = Uri.TryCreate("mailto:" + address.Address, UriKind.Absolute, out var url);

            if (!mailto)
            {
                return;
            }

            IUriAction actionSheets = new MailToUriAction(url);
            await actionSheets.ShowActionSheetAsync(NavigationService, _pageDialogService);
        }

        protected void ToggleAddressDetailVisiblity()
        {
            Model.ToggleAddressDetailVisiblity();
        }

        protected virtual async Task OnLinkClicked(Uri uri)
        {
           // The factory is resolved from the container on each click and picks an action for the
           // given account and link, which then shows its own action sheet.
           var uriAction = DependencyManager.Instance.Container.Resolve<IUriActionFactory>().NewInstance(Model.Account, uri);

            await uriAction.ShowActionSheetAsync(NavigationService, _pageDialogService);
        }
        #endregion
    }
}
