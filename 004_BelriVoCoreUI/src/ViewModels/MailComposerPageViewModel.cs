/*
 * Backs the mail composer page: it passes the reactive properties of an IMailComposerModel through
 * to the view and turns view events (focus changes, the delete key, send, attach, contact picking,
 * sender selection) into calls on that model. The model's compose items are copied into
 * ComposeItemViewModel wrappers as its collection changes. Sending first validates, then asks the
 * user to confirm, sends and finalizes the draft. After that it either shows an interstitial ad,
 * which AdClosedCommand later ends, or closes the page at once. On navigation, OnNavigatingTo
 * records the mailto flag, OnNavigatedTo wires the error events and initializes the model, and
 * leaving the page or sleeping saves a draft.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Unity;
using System.Collections.Specialized;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using BelriVo.Core.Dependency;
using System.Reactive.Disposables;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Models.MailComposer;
using Reactive.Bindings.Extensions;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.Contacts;
using Prism.AppModel;
using BelriVo.Core.Utility;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.DataStore;
using Plugin.Permissions.Abstractions;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailComposerPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable, IApplicationLifecycleAware
    {
        private const string LOG_TAG = nameof(MailComposerPageViewModel);
        public const string NAVIGATE_PAGE_NAME = "MailComposerPage";

        /// <summary>
        /// Subscription to the file picker, held between StartAttachFileInternal and OnFilePicked.
        /// A new one is created only when none is held, and OnFilePicked clears it after the first
        /// list of results arrives.
        /// </summary>
        private IDisposable _filePickerSubscription;

        private readonly IPageDialogService _pageDialogService;

        private readonly IApplicationCloser _applicationCloser;

        private readonly IMailComposerModel _model;

        /// <summary>
        /// True while an attach flow runs, so a second tap on attach returns at once.
        /// </summary>
        private bool ProcessingAttachment;
        /// <summary>
        /// Created in the main constructor, then passed to the model's Initialize and
        /// HasDraftsFolderAsync and read for settings after a send.
        /// </summary>
        internal CommonDataStore DataStore { get; set; }

        /// <summary>
        /// Collects the command subscriptions, the error event subscriptions, the model properties
        /// passed through below and ComposeItems, all released together by Dispose(true).
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// Wrappers that follow _model.ComposeItems index for index; InitializeComposeItems keeps
        /// them in sync.
        /// </summary>
        public ReactiveCollection<ComposeItemViewModel> ComposeItems { get; } = new ReactiveCollection<ComposeItemViewModel>();

        /// <summary>
        /// Set from the result of SendMessage. It decides what is passed to SaveToDraft when the
        /// page is left or the app sleeps.
        /// </summary>
        private bool _isExitBySent = false;

        public DelegateCommand<ComposeItemViewModel> ItemAppearingCommand { get; set; }

        /// <summary>
        /// Recomputed after every compose item change: true whenever the model holds at least one
        /// item.
        /// </summary>
        public ReactiveProperty<bool> HasAttachment { get; private set; } = new ReactiveProperty<bool>();

        public AsyncReactiveCommand SendMailCommand { get; private set; }

        public Command AttachCommand { get; private set; }

        public Command ToEntryFocusedCommand { get; private set; }

        public Command CcEntryFocusedCommand { get; private set; }

        public Command BccEntryFocusedCommand { get; private set; }

        public Command SubjectEntryFocusedCommand { get; private set; }

        public Command BodyEntryFocusedCommand { get; private set; }

        public Command ToEntryUnfocusedCommand { get; private set; }

        public Command CcEntryUnfocusedCommand { get; private set; }

        public Command BccEntryUnfocusedCommand { get; private set; }

        public Command EntryDeleteKeyHandleCommand { get; private set; }

        public Command AddressRemoveCommand { get; private set; }

        /// <summary>
        /// Passes the model's property through; AddTo ties its disposal to this view model's
        /// Disposable, as for the other passed-through properties below.
        /// </summary>
        public ReactiveProperty<ImageSource> ProfileIcon => _model.ProfileIcon.AddTo(Disposable);

        public ReactiveCommand SelectSenderCommand { get; private set; }

        public AsyncReactiveCommand ToPickContactCommand { get; private set; }

        public AsyncReactiveCommand CcPickContactCommand { get; private set; }

        public AsyncReactiveCommand BccPickContactCommand { get; private set; }


        public ReactiveProperty<string> CcBccLabel => _model.CcBccLabel.AddTo(Disposable);

        public ReactiveProperty<string> From => _model.From.AddTo(Disposable);

        public ReactiveProperty<bool> IsFromSelectable => _model.IsFromSelectable.AddTo(Disposable);

        public ReactiveProperty<string> ToEditable => _model.ToEditable.AddTo(Disposable);

        public ReactiveProperty<string> CcEditable => _model.CcEditable.AddTo(Disposable);

        public ReactiveProperty<string> BccEditable => _model.BccEditable.AddTo(Disposable);

        public ReactiveCollection<AddressModel> ToDestinations => _model.ToDestinations.AddTo(Disposable);

        public ReactiveCollection<AddressModel> CcDestinations => _model.CcDestinations.AddTo(Disposable);

        public ReactiveCollection<AddressModel> BccDestinations => _model.BccDestinations.AddTo(Disposable);

        /// <summary>
        /// One key per destination field. It is handed to the contact picker and compared with the
        /// returned ComposeItemKey so the picked address lands in the field that started the pick.
        /// </summary>
        public string ComposerToGuId { get; internal set; }
        public string ComposerCcGuId { get; internal set; }
        public string ComposerBccGuId { get; internal set; }

        public ReactiveProperty<string> Subject => _model.Subject.AddTo(Disposable);

        public ReactiveProperty<string> Body => _model.Body.AddTo(Disposable);

        public ReactiveProperty<bool> IsCcBccSplit => _model.IsCcBccSplit.AddTo(Disposable);

        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet => _model.AutoCompleteSet.AddTo(Disposable);

        /// <summary>
        /// Set true after a send when settings ask for ads. DistinctUntilChanged suppresses
        /// repeated equal values, and RaiseLatestValueOnSubscribe gives a new subscriber the
        /// current value at once.
        /// </summary>
        public ReactiveProperty<bool> IsShowingInterstitialAd { get; } = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        public Command AdClosedCommand { get; private set; }

        public DelegateValidator AddressValidator { get; set; }

        /// <summary>
        /// Delegates kept in fields so the same instances are handed to the event subscriptions in
        /// OnNavigatedTo.
        /// </summary>
        private Action<EventResultMessage> _mailDataErrorNotification;
        private Action<EventResultMessage> _addressErrorNotification;
        private Action<EventResultMessage> _attachmentErrorNotification;
        /// <summary>
        /// Guards against a second dispose and stops the compose item mirroring once disposed.
        /// </summary>
        private bool _disposed;

        // Design-Time only: intentionally uses parameterless constructor.
        [Preserve(Conditional = true)]
        public MailComposerPageViewModel()
        {
            // Only the model and the compose item mirroring are set up here. Commands, DataStore,
            // the dialog service and the destination keys stay unset.
            _model = new MockMailComposerModel();
            InitializeComposeItems(new NullProfileIconProvider());
        }

        /// <summary>
        /// Main constructor. CheckHasAccount is async void and the Task of CheckHasDraftsFolder is
        /// not awaited, so the constructor returns before either check finishes.
        /// </summary>
        public MailComposerPageViewModel(
            IMailComposerModel model,
            IProfileIconProvider provider,
            INavigationService navigationService,
            IPageDialogService pageDialogService
        ) : base(navigationService)
        {
            DataStore = new CommonDataStore();

            _model = model;
            InitializeComposeItems(provider);

            _pageDialogService = pageDialogService;

            _applicationCloser = DependencyManager.Instance.Container.Resolve<IApplicationCloser>();

            _mailDataErrorNotification = MailDataErrorNotificationEvent;
            _addressErrorNotification = MailAddressErrorNotificationEvent;
            _attachmentErrorNotification = MailAttachmentErrorNotificationEvent;

            // Fresh keys per instance, so picker results meant for another composer instance match
            // none of these fields.
            ComposerToGuId = Guid.NewGuid().ToString();
            ComposerCcGuId = Guid.NewGuid().ToString();
            ComposerBccGuId = Guid.NewGuid().ToString();

            InitializeCommands();
            CheckHasAccount();
            CheckHasDraftsFolder();
        }

        private void InitializeCommands()
        {
            // While its async handler runs, an AsyncReactiveCommand cannot execute, so a second
            // send tap is ignored until the first finishes.
            SendMailCommand = new AsyncReactiveCommand();
            SendMailCommand.Subscribe(async _ =>
            {
                await ClickSendMailButton();
            }).AddTo(Disposable);

            // Repeated taps are filtered inside StartAttachFile by ProcessingAttachment.
            AttachCommand = new Command(async () => await StartAttachFile());

            AddressValidator = new DelegateValidator(_model.ValidateAndReturn);
            ToEntryFocusedCommand = GetEntryFocusedCommand(MailComposerDestinationType.To);
            CcEntryFocusedCommand = GetEntryFocusedCommand(MailComposerDestinationType.Cc);
            BccEntryFocusedCommand = GetEntryFocusedCommand(MailComposerDestinationType.Bcc);
            // Subject and body share the default branch, which only updates Cc/Bcc visibility and
            // leaves the focused destination type as it is.
            SubjectEntryFocusedCommand = GetEntryFocusedCommand();
            BodyEntryFocusedCommand = GetEntryFocusedCommand();

            ToEntryUnfocusedCommand = GetEntryUnfocusedCommand(MailComposerDestinationType.To);
            CcEntryUnfocusedCommand = GetEntryUnfocusedCommand(MailComposerDestinationType.Cc);
            BccEntryUnfocusedCommand = GetEntryUnfocusedCommand(MailComposerDestinationType.Bcc);
            // Removes the last destination of the focused field, then calls SplitCcBcc on the
            // model.
            EntryDeleteKeyHandleCommand = new Command(_ =>
            {
                _model.DeleteFocusedLastDestination();
                _model.SplitCcBcc();
            });

            SelectSenderCommand = new ReactiveCommand();
            SelectSenderCommand.Subscribe(async _ =>
            {
                await SelectSender();
            }).AddTo(Disposable);

            ToPickContactCommand = new AsyncReactiveCommand();
            ToPickContactCommand.Subscribe(async _ =>
            {
                await PickContactAsync(MailComposerDestinationType.To);
            }).AddTo(Disposable);

            CcPickContactCommand = new AsyncReactiveCommand();
            CcPickContactCommand.Subscribe(async _ =>
            {
                await PickContactAsync(MailComposerDestinationType.Cc);
            }).AddTo(Disposable);

            BccPickContactCommand = new AsyncReactiveCommand();
            BccPickContactCommand.Subscribe(async _ =>
            {
                await PickContactAsync(MailComposerDestinationType.Bcc);
            }).AddTo(Disposable);

            // Clears the ad flag, waits briefly, then closes the page the same way a send without
            // ads does.
            AdClosedCommand = new Command(async () =>
            {
                IsShowingInterstitialAd.Value = false;
                await Task.Delay(50);
                await CloseComposerBySentMail(GetIsOpenByMailToIntent());
            });
        }

        /// <summary>
        /// Builds a focus handler per field. To sets the focused type and updates Cc/Bcc
        /// visibility, Cc sets it and splits Cc/Bcc, Bcc only sets it, and None updates visibility
        /// only.
        /// </summary>
        private Command GetEntryFocusedCommand(MailComposerDestinationType type = MailComposerDestinationType.None)
        {
            switch (type)
            {
                case MailComposerDestinationType.To:
                    return new Command(_ =>
                    {
                        _model.SetFocusedDestinationType(type);
                        _model.UpdateCcBccVisibility();
                    });
                case MailComposerDestinationType.Cc:
                    return new Command(_ =>
                    {
                        _model.SetFocusedDestinationType(type);
                        _model.SplitCcBcc();
                    });
                case MailComposerDestinationType.Bcc:
                    return new Command(_ =>
                    {
                        _model.SetFocusedDestinationType(type);
                    });
                default:
                    return new Command(_ =>
                    {
                        _model.UpdateCcBccVisibility();
                    });
            }
        }

        /// <summary>
        /// Only the three address fields get an unfocus handler; any other type gets null.
        /// </summary>
        private Command GetEntryUnfocusedCommand(MailComposerDestinationType type = MailComposerDestinationType.None)
        {
            switch (type)
            {
                case MailComposerDestinationType.To:
                case MailComposerDestinationType.Cc:
                case MailComposerDestinationType.Bcc:
                    return new Command(_ =>
                    {
                        // Focus is cleared at once, while adding the typed destination is delayed
                        // by AddDestinationIfNeeded.
                        _model.SetFocusedDestinationType(MailComposerDestinationType.None);
                        AddDestinationIfNeeded(type);
                    });
                default:
                    return null;
            }
        }

        /// <summary>
        /// async void, so the unfocus command returns before the delayed add runs.
        /// </summary>
        private async void AddDestinationIfNeeded(MailComposerDestinationType type)
        {
            // HACK: Do not call ComposeItem's viewmodel SetFocusedType(None) from
            // ViewModel that has a reference to ComposeItem's EntryFocusedCommand.
            //
            // When the user taps a suggested item on the auto complete view,
            // Two EntryFocused / EntryUnfocused is queued.
            // Two Unfocused event is processed before Focused event, so
            // the destination does not added.
            //
            // Threfore we should wait Focused then Unfocused event.
            // But it is not guaranteed that the event will come.
            // So we add a bit of delay for it.
            await Task.Delay(100);
            _model?.AddDestinationIfNeeded(type);
        }

        /// <summary>
        /// Shared by the send button path and the MailDataNotifyEvent subscription. A missing
        /// attachment check wins over the result: if attachments are not yet received only a
        /// message is shown, even on SUCCESS. SUCCESS goes on to SendMailAsync, ERROR shows the
        /// message, and any other result does nothing.
        /// </summary>
        private async Task HandleMailDataErrorAsync(EventResultMessage message)
        {
            if (!_model.IsAttachmentReceived())
            {
                QLMessage.Show(AppResources.MailComposerAttachmentReceiveAlert);
            }
            else if (message.Result == EventResult.SUCCESS)
            {
                await SendMailAsync();
            }
            else if (message.Result == EventResult.ERROR)
            {
                await ShowErrorDialog(_pageDialogService, message.Message);
            }
        }

        /// <summary>
        /// async void adapter, because the event subscription takes an Action.
        /// </summary>
        private async void MailDataErrorNotificationEvent(EventResultMessage message)
        {
            await HandleMailDataErrorAsync(message);
        }

        /// <summary>
        /// Only ERROR results produce a dialog; other results are ignored.
        /// </summary>
        private async void MailAddressErrorNotificationEvent(EventResultMessage message)
        {
            if (message.Result == EventResult.ERROR)
            {
                await ShowErrorDialog(_pageDialogService, message.Message);
            }
        }

        private async void MailAttachmentErrorNotificationEvent(EventResultMessage message)
        {
            if (message.Result == EventResult.ERROR)
            {
                await ShowErrorDialog(_pageDialogService, message.Message);
            }
        }

        /// <summary>
        /// Passes true to SaveToDraft unless the last send reported success.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            _model.SaveToDraft(!_isExitBySent);
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Stored for GetIsOpenByMailToIntent, which is read when closing after a send and when
            // saving on sleep.
            var isOpenByMailToIntent = parameters.GetIsOpenByMailToIntent();
            SetIsOpenByMailToIntent(isOpenByMailToIntent);
        }

        /// <summary>
        /// Handler for the model's RequestPermissionIfNeeded. The request runs through Task.Run; a
        /// denial shows a message and yields false.
        /// </summary>
        private Task<bool> RequestStoragePermissionIfNeeded()
        {
            return Task.Run(async () =>
            {
                var permissionChecker = DependencyManager.Instance.Container.Resolve<IPermissionChecker>();
                var isPermitted = await permissionChecker.RequestPermissionAsync(Permission.Storage);
                if (!isPermitted)
                {
                    QLMessage.Show(AppResources.PermissionDeniedForStorage);
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// The subscriptions and the permission handler are attached before Initialize, so whatever
        /// the model raises or requests while initializing already reaches them.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            _model.ErrorNotifyEvent.Subscribe<MailDataNotifyEvent>(_mailDataErrorNotification, ThreadOption.PublisherThread).AddTo(Disposable);
            _model.ErrorNotifyEvent.Subscribe<AddressNotifyEvent>(_addressErrorNotification, ThreadOption.PublisherThread).AddTo(Disposable);
            _model.ErrorNotifyEvent.Subscribe<AttachmentNotifyEvent>(_attachmentErrorNotification, ThreadOption.PublisherThread).AddTo(Disposable);
            _model.RequestPermissionIfNeeded += RequestStoragePermissionIfNeeded;
            _model.Initialize(DataStore, parameters);
        }

        /// <summary>
        /// When the model reports no drafts folder, the user is alerted and the page navigates
        /// back.
        /// </summary>
        internal async Task CheckHasDraftsFolder()
        {
            if(await _model.HasDraftsFolderAsync(DataStore, new AccountManager()) == false)
            {
                await _pageDialogService.DisplayAlertAsync("", AppResources.DuringTheSynchronization, AppResources.OK);
                await NavigationService.GoBackAsync();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // Not required, but will avoid excessive PreFreachable queueing.
        }

        /// <summary>
        /// Only the managed path releases anything: it unhooks the permission handler, disposes the
        /// model, each wrapper, Disposable and the picker subscription. The finalizer path only
        /// sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return; // Don't dispose twice.
            _disposed = true;

            if (disposing)
            {
                _model.RequestPermissionIfNeeded -= RequestStoragePermissionIfNeeded;
                _model.Dispose();
                foreach (var item in ComposeItems) item.Dispose();
                Disposable.Dispose();
                _filePickerSubscription?.Dispose();
                _filePickerSubscription = null;
            }
        }

        ~MailComposerPageViewModel()
        {
            Dispose(false);
        }

        public void OnResume()
        {
        }

        /// <summary>
        /// Putting the app to sleep saves a draft through SaveDraftMail.
        /// </summary>
        public void OnSleep()
        {
            SaveDraftMail();
        }
        public void SaveDraftMail()
        {
            // True only when the page was opened by a mailto intent and no successful send
            // happened. For example, opened by mailto and not sent gives true; opened normally
            // gives false whether or not mail was sent.
            var saveOnSent = GetIsOpenByMailToIntent() && !_isExitBySent;
            _model.SaveToDraft(saveOnSent);
        }

        /// <summary>
        /// Mirrors each model collection change onto ComposeItems through the scheduler. Add and
        /// Replace build a new wrapper at the same index, Remove and Move work by index, and Reset
        /// clears. For example, a model insert at index 2 inserts a wrapper at index 2.
        /// </summary>
        private void InitializeComposeItems(IProfileIconProvider provider)
        {
            _model.ComposeItems.ToCollectionChanged().Subscribe(changed =>
            {
                // Notifications that arrive after disposal are dropped, so disposed collections
                // are not touched.
                if (_disposed) return;

                switch (changed.Action)
                {
                    case NotifyCollectionChangedAction.Reset:
                        ComposeItems.ClearOnScheduler();
                        break;
                    case NotifyCollectionChangedAction.Add:
                        ComposeItems.InsertOnScheduler(changed.Index, new ComposeItemViewModel(changed.Value, provider, _pageDialogService));
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        ComposeItems.SetOnScheduler(changed.Index, new ComposeItemViewModel(changed.Value, provider, _pageDialogService));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        ComposeItems.RemoveAtOnScheduler(changed.Index);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        ComposeItems.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                }

                HasAttachment.Value = _model.ComposeItems.Any();
            }).AddTo(Disposable);

            ComposeItems.AddTo(Disposable);
        }

        /// <summary>
        /// async void. When the model reports no account, a dialog is shown and then the
        /// application is closed.
        /// </summary>
        internal async void CheckHasAccount()
        {
            if (!await _model.HasAccountAsync())
            {
                await _pageDialogService.DisplayAlertAsync(
                    AppResources.SetupNotCompletedErrorDialogTitle,
                    AppResources.SetupNotCompletedErrorDialogText,
                    AppResources.CloseApp);
                _applicationCloser.CloseApplication(true);
            }
        }

        private async Task ClickSendMailButton()
        {
            await Task.Delay(100); // HACK: Focus out process must be done before mail account existence check
            var result = await _model.ValidateMailComposerAsync();
            // The validation result goes through the same handling as the MailDataNotifyEvent, so
            // a send happens only on SUCCESS with attachments received.
            await HandleMailDataErrorAsync(result);
        }

        /// <summary>
        /// Cancelling the confirmation returns with nothing changed. Otherwise FinalizeSaveToDraft
        /// and OnMailSent run whatever SendMessage returned, and the settings decide whether an ad
        /// is shown.
        /// </summary>
        internal async Task SendMailAsync()
        {
            var result = await _pageDialogService.DisplayAlertAsync(null, AppResources.SendMessageConfirmAlertMessage, AppResources.OK, AppResources.Cancel);
            if (!result)
                return;
            var isSent = await _model.SendMessage();
            _isExitBySent = isSent;
            _model.FinalizeSaveToDraft();

            var t = await DataStore.GetSettingsDataAsync();
            await OnMailSent(t.IsShowAds);
        }

        /// <summary>
        /// Shows the sending toast. When ads are on, closing is left to AdClosedCommand; otherwise
        /// the page closes now.
        /// </summary>
        protected virtual async Task OnMailSent(bool isShowAds)
        {
            QLMessage.Show(AppResources.SendingMail);
            if (isShowAds)
            {
                IsShowingInterstitialAd.Value = true;
            }
            else
            {
                await CloseComposerBySentMail(GetIsOpenByMailToIntent());
            }
        }

        /// <summary>
        /// A page opened by a mailto intent is closed through ICurrentPageCloser; otherwise
        /// navigation goes back.
        /// </summary>
        protected virtual async Task CloseComposerBySentMail(bool isOpenByMailToIntent)
        {
            if (isOpenByMailToIntent)
                DependencyManager.Instance.Container.Resolve<ICurrentPageCloser>().CloseCurrentPage();
            else await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// The finally block clears the flag even if the internal call throws.
        /// </summary>
        private async Task StartAttachFile()
        {
            try
            {
                // Guard against button repeated taps; not concerned about race, multiple presses will just retry
                if (ProcessingAttachment)
                    return;
                ProcessingAttachment = true;
                await StartAttachFileInternal();
            }
            finally
            {
                ProcessingAttachment = false;
            }
        }

        /// <summary>
        /// Asks for storage, then photos permission; each denial shows its own message and stops
        /// before the picker opens.
        /// </summary>
        private async Task StartAttachFileInternal()
        {
            var permissionChecker = DependencyManager.Instance.Container.Resolve<IPermissionChecker>();
            var storagePermission = await permissionChecker.RequestPermissionAsync(Permission.Storage);
            if (!storagePermission)
            {
                QLMessage.Show(AppResources.PermissionDeniedForStorage);
                return;
            }
            var photosPermission = await permissionChecker.RequestPermissionAsync(Permission.Photos);
            if (!photosPermission)
            {
                QLMessage.Show(AppResources.PermissionDeniedForPhotos);
                return;
            }
            var picker = GetFilePicker();
            // Subscribe only when no subscription is held. OnFilePicked drops it, so the next
            // attach subscribes again.
            if (_filePickerSubscription == null)
            {
                _filePickerSubscription = picker.Subscribe(OnFilePicked);
            }
            picker.StartPickFile();
        }

        private IFilePicker GetFilePicker()
        {
            return DependencyManager.Instance.Container.Resolve<IFilePicker>();
        }

        /// <summary>
        /// The subscription is dropped before processing, so one picker session delivers one result
        /// list. Only Picked entries are attached, one after another, and a failed attachment shows
        /// its error while the rest go on.
        /// </summary>
        private async void OnFilePicked(List<FilePickEventValues> e)
        {
            _filePickerSubscription?.Dispose();
            _filePickerSubscription = null;

            foreach (var n in e)
            {
                if (n.Type == FilePickEventType.Picked)
                {
                    var result = await _model.AttachFileAsync(n.Result);
                    if (!result.IsOk)
                        await _pageDialogService.DisplayAlertAsync("", result.ErrorMessage, AppResources.OK);
                }
            }
        }

        /// <summary>
        /// Shows the message with no title and a single OK button.
        /// </summary>
        private static async Task ShowErrorDialog(IPageDialogService service, string context)
        {
            var okButton = AppResources.OK;
            await service.DisplayAlertAsync(null, context, okButton);
        }

        /// <summary>
        /// Needs contacts permission first. A None type matches no case, leaves the result null and
        /// adds nothing.
        /// </summary>
        internal async Task PickContactAsync(MailComposerDestinationType type)
        {
            var permissionChecker = DependencyManager.Instance.Container.Resolve<IPermissionChecker>();
            var isPermitted = await permissionChecker.RequestPermissionAsync(Permission.Contacts);
            if (!isPermitted)
            {
                QLMessage.Show(AppResources.PermissionDeniedForContacts);
                return;
            }

            ContactPickedResult contactPickedResult = null;
            switch (type)
            {
                case MailComposerDestinationType.To:
                    contactPickedResult = await DependencyManager.Instance.Container.Resolve<IContactPicker>().PickContactAsync(ComposerToGuId);
                    break;
                case MailComposerDestinationType.Cc:
                    contactPickedResult = await DependencyManager.Instance.Container.Resolve<IContactPicker>().PickContactAsync(ComposerCcGuId);
                    break;
                case MailComposerDestinationType.Bcc:
                    contactPickedResult = await DependencyManager.Instance.Container.Resolve<IContactPicker>().PickContactAsync(ComposerBccGuId);
                    break;
            }
            if (contactPickedResult != null)
            {
                UpdateAfterContactPicked(contactPickedResult);
            }
        }

        /// <summary>
        /// Ignored if nothing was picked. Only the contact's first mail address is used, and a null
        /// from ValidateAndReturn adds nothing. The key is compared with the three field keys; for
        /// example, a pick started from To returns ComposerToGuId and the address is added to
        /// ToDestinations, while an unmatched key adds nothing.
        /// </summary>
        internal void UpdateAfterContactPicked(ContactPickedResult contactPickedResult)
        {
            if (!contactPickedResult.IsPicked)
                return;

            var mailAddress = contactPickedResult.Contact?.MailAddresses.FirstOrDefault();
            var displayName = contactPickedResult.Contact?.DisplayName;
            var validAddress = _model.ValidateAndReturn(mailAddress, displayName);
            if (validAddress == null)
                return;

            var itemID = contactPickedResult.ComposeItemKey;
            if(ComposerToGuId.Equals(itemID))
            {
                ToDestinations.Add(validAddress);
            }
            else if (ComposerCcGuId.Equals(itemID))
            {
                CcDestinations.Add(validAddress);
            }
            else if (ComposerBccGuId.Equals(itemID))
            {
                BccDestinations.Add(validAddress);
            }
        }

        /// <summary>
        /// Skipped when no dialog service is set, as with the design-time constructor.
        /// </summary>
        private async Task SelectSender()
        {
            if (_pageDialogService == null)
                return;

            await _model.SelectSenderDialog(_pageDialogService, new AccountManager());
        }
    }
}
