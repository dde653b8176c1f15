/*
 * Drives a backup screen where the user picks SD card (index 0) or Google Drive (index 1), checks
 * whether that target is usable, and starts a backup through the page model. Radio-button commands
 * and the navigation and resume callbacks refresh the storage flags and the IsEnabled value of the
 * start button. The start command shows a progress dialog and then calls StartBackup. Result and
 * progress events from the model's subjects are marshalled onto the synchronization context
 * captured at construction, where they update or close the shared _dialog field. Everything
 * subscribed or created here is collected in _disposable and released by Dispose.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.Data;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Utility;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using DRARINIX.Extensions;
using DRARINIX.InAppBackup;
using DRARINIX.Models;
using DRARINIX.Resources;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.AppModel;
using Unity;

namespace DRARINIX.ViewModels
{
    public class DrarinixBackupPageViewModel : IDrarinixBackupPageViewModel, INavigationAware, INavigatedAware, INavigatingAware, IDisposable, IApplicationLifecycleAware
    {
        #region Constant

        private const string LogTag = nameof(DrarinixBackupPageViewModel);

        #endregion

        #region Fields

        /// <summary>
        /// The dialog currently on screen. ShowProgressDialog and ShowCancelingDialog each replace
        /// it, so progress and result events act on whichever dialog was shown last.
        /// </summary>
        private CommonProgressDialog _dialog;
        private IDrarinixBackupPageModel _model;
        private IPageDialogService _dialogService;
        private INavigationService _navigationService;
        private IExternalStorageManager _externalStorageManager;

        #endregion

        #region Commands

        public DelegateCommand ExecuteCommand { get; }
        public DelegateCommand RadioButtonClicked1 { get; }
        public DelegateCommand RadioButtonClicked2 { get; }

        #endregion

        #region Dispose pattern

        private bool _disposed { get; set; }

        #endregion

        #region Properties

        private CompositeDisposable _disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// True when the navigation parameters carried a launch type; after a successful backup
        /// this makes the app close itself.
        /// </summary>
        private bool _hasLaunchType { get; set; }
        /// <summary>
        /// -1 means no option is selected yet; 0 is SD card and 1 is Google Drive, matching the
        /// indexes the radio-button commands pass.
        /// </summary>
        public ReactiveProperty<int> SelectedIndex { get; } = new ReactiveProperty<int>(-1);
        /// <summary>
        /// Enables the start button; it is recomputed by UpdateButtonStatus or set directly by the
        /// availability checks.
        /// </summary>
        public ReactiveProperty<bool> IsEnabled { get; } = new ReactiveProperty<bool>(false);
        public ReactiveProperty<bool> IsSdCardEnabled { get; } = new ReactiveProperty<bool>(true);
        public ReactiveProperty<bool> IsNeedSdCardPermission { get; } = new ReactiveProperty<bool>(true);
        /// <summary>
        /// Holds the result of IsNeedAuthenticationOrAnalyticsConsent, so true here means Google
        /// Drive still needs authentication or consent, and UpdateButtonStatus treats false as
        /// usable.
        /// </summary>
        public ReactiveProperty<bool> IsGoogleDriveReady { get; } = new ReactiveProperty<bool>(true);

        /// <summary>
        /// UI Thread で動作させるタスクファクトリ
        /// </summary>
        private TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        #endregion

        #region Constructor

        public DrarinixBackupPageViewModel(
            IDrarinixBackupPageModel model,
            IPageDialogService dialogService,
            INavigationService navigationService)
        {
            // The radio commands only run the availability check for their index; SelectedIndex
            // itself is not changed by them.
            ExecuteCommand = new DelegateCommand(ButtonClickedAsync);
            RadioButtonClicked1 = new DelegateCommand(() => { OnRadioButtonClickedAsync(0); });
            RadioButtonClicked2 = new DelegateCommand(() => { OnRadioButtonClickedAsync(1); });

            _model = model;
            // The model is disposed together with this view model.
            _model.AddTo(_disposable);
            // Result events are handled through StartNew on _taskFactory, so the handler runs on
            // the UI context; the returned task is discarded.
            _model.EventSubject.Subject
                .Subscribe(e => _ = _taskFactory.StartNew( async() => await HandleBackupRestoreEventAsync(e) ))
                .AddTo(_disposable);
            // Progress events are marshalled the same way before they touch the dialog.
            _model.EventSubject.ProgressSubject
                .Subscribe(e => _ = _taskFactory.StartNew(() => HandleBackupRestoreProgressEvent(e) ))
                .AddTo(_disposable);
            _dialogService = dialogService;
            _navigationService = navigationService;
            // Resolved from the global container rather than injected, so the interface must be
            // registered before this view model is constructed; Unity's Resolve fails for an
            // unregistered interface.
            _externalStorageManager = DependencyManager.Instance.Container.Resolve<IExternalStorageManager>();
        }

        #endregion

        #region Public or Internal Method
        /// <summary>
        /// Creates a new cancellable progress dialog scaled 0 to 100 with the storage-specific
        /// message. Each dialog is added to _disposable, so dialogs accumulate until this view
        /// model is disposed.
        /// </summary>
        private void ShowProgressDialog(BackupRestoreStorageType type)
        {
            _dialog = new CommonProgressDialog().AddTo(_disposable);
            var property = new ProgressDialogProperty
            {
                Title = DrarinixResources.BackupExecutingTitle,
                Message = GetProgressDialogMessage(type),
                AllowCancel = true,
                AllowCancelOnTouchOutside = false,
                ShowProgressBar = true,
                ProgressMax = 100,
                ProgressNumberFormat = DrarinixResources.BackupRestoreProgressPercent,
                HideProgressPercentFormat = true,
                OnCanceled = () =>
                {
                    // After cancelling, a non-cancellable "canceling" dialog takes the progress
                    // dialog's place in _dialog, so the model's next result event is what hides
                    // it.
                    _model.Cancel();
                    _dialog.HideDialog();

                    ShowCancelingDialog();
                }
            };
            _dialog.ShowDialog(property);
        }

        private void ShowCancelingDialog()
        {
            _dialog = new CommonProgressDialog().AddTo(_disposable);
            var property = new ProgressDialogProperty
            {
                Message = DrarinixResources.Canceling,
                AllowCancel = false,
                AllowCancelOnTouchOutside = false
            };
            _dialog.ShowDialog(property);
        }

        /// <summary>
        /// For SdCard the message is the base text plus a newline and the SD-specific line; for
        /// GoogleDrive it is the base text alone. Any other enum value throws.
        /// </summary>
        private string GetProgressDialogMessage(BackupRestoreStorageType type)
        {
            var builder = new StringBuilder();
            builder.Append(DrarinixResources.BackupRestoreExecutingMessage);
            switch (type)
            {
                case BackupRestoreStorageType.SdCard:
                    builder.Append("\n");
                    builder.Append(DrarinixResources.BackupRestoreExecutingSdCardMessage);
                    break;
                case BackupRestoreStorageType.GoogleDrive:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            return builder.ToString();
        }

        /// <summary>
        /// For Google Drive, when IsOutOfRange reports Wi-Fi is unavailable, the user must confirm
        /// mobile-data use, and declining returns before any dialog opens. Values other than 0 and
        /// 1 skip the switch, and GetStorageType maps them to GoogleDrive; for example, -1 goes
        /// straight to a Google Drive backup.
        /// </summary>
        public async void ButtonClickedAsync()
        {
            switch (SelectedIndex.Value)
            {
                case 0: // SDカード
                    break;
                case 1: // Googleドライブ
                    var networkInfo = DependencyManager.Instance.Container.Resolve<INetworkInfo>();
                    if (networkInfo.IsOutOfRange(NetworkType.Wifi))
                    {
                        if (!await _dialogService.DisplayAlertAsync(
                            DrarinixResources.ConfirmToUseMobileNetwork,
                            DrarinixResources.ConfirmToUseMobileNetworkMessage,
                            DrarinixResources.Start, AppResources.Cancel))
                        {
                            return;
                        }
                    }
                    break;
            }

            var storageType = GetStorageType();
            // The dialog is shown before StartBackup so _dialog already exists when the first
            // progress or result event arrives.
            ShowProgressDialog(storageType);
            _model.StartBackup(storageType);
        }

        /// <summary>
        /// Any value other than 0, including -1, maps to GoogleDrive.
        /// </summary>
        private BackupRestoreStorageType GetStorageType()
        {
            return SelectedIndex.Value == 0
                ? BackupRestoreStorageType.SdCard
                : BackupRestoreStorageType.GoogleDrive;
        }

        private void HandleBackupRestoreProgressEvent(BackupRestoreProgressEvent e)
        {
            // Rebuilds the message from the current selection on every update. For example, with
            // SD card selected the text is the event wording, a blank line, then the two-line SD
            // message.
            var message = GetProgressDialogMessage(GetStorageType());
            var text = $"{e.Wording}\n\n{message}";
            _dialog.UpdateProgress(e.Progress, text);
        }
        private async Task HandleBackupRestoreEventAsync(BackupRestoreEvent e)
        {
            // Hides whichever dialog is current, progress or canceling, before the outcome alert
            // is shown.
            _dialog.HideDialog();

            switch (e.Type)
            {
                case BackupRestoreEventType.Success:
                    await _dialogService.DisplayAlertAsync(DrarinixResources.BackupComplete,
                        e.Wording, AppResources.Close);

                    // When the page was opened with a launch type, the app closes once the user
                    // dismisses the completion alert.
                    if (_hasLaunchType)
                    {
                        DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                    }
                    break;
                // Error, Cancel and any other type show the event's wording under an empty title.
                case BackupRestoreEventType.Error:
                case BackupRestoreEventType.Cancel:
                default:
                    await _dialogService.DisplayAlertAsync("", e.Wording, AppResources.Close);
                    break;

            }
        }

        #region Check backup availability

        /// <summary>
        /// Runs the availability check for the clicked option; an index other than 0 or 1 just
        /// enables the button.
        /// </summary>
        public async void OnRadioButtonClickedAsync(int index)
        {
            switch (index)
            {
                case 0:
                    await CheckExternalStorageStateAsync();
                    break;
                case 1:
                    await CheckGoogleDriveStateAsync();
                    break;
                default:
                    IsEnabled.Value = true;
                    break;
            }
        }

        private async Task CheckExternalStorageStateAsync()
        {
            switch (_externalStorageManager.GetStorageState(false))
            {
                // When permission is missing, start is disabled and the permission page opens;
                // returning from that page triggers OnNavigatedTo in Back mode, which reads the
                // state again.
                case ExternalStorageState.PermissionRequired:
                    IsEnabled.Value = false;
                    await _navigationService.NavigateAsync("ExternalStorageBackupPage");
                    break;
                case ExternalStorageState.Unavailable:
                    IsEnabled.Value = false;
                    break;
                case ExternalStorageState.Available:
                    IsEnabled.Value = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async Task CheckGoogleDriveStateAsync()
        {
            // If authentication or consent is still needed, start is disabled and the
            // authentication page opens; otherwise start is enabled.
            if (await GoogleDriveUtility.IsNeedAuthenticationOrAnalyticsConsent())
            {
                IsEnabled.Value = false;
                await _navigationService.NavigateAsync("GoogleDriveAuthenticationPage");
            }
            else
            {
                IsEnabled.Value = true;
            }
        }

        /// <summary>
        /// Copies the storage state into the two SD flags: only PermissionRequired sets
        /// IsNeedSdCardPermission, and only Unavailable clears IsSdCardEnabled.
        /// </summary>
        private void UpdateExternalStorageStatus()
        {
            var state = _externalStorageManager.GetStorageState(false);
            IsNeedSdCardPermission.Value = state == ExternalStorageState.PermissionRequired;
            IsSdCardEnabled.Value = state != ExternalStorageState.Unavailable;
        }

        private async Task UpdateGoogleDriveStatusAsync()
        {
            IsGoogleDriveReady.Value = await GoogleDriveUtility.IsNeedAuthenticationOrAnalyticsConsent();
        }

        private void UpdateButtonStatus()
        {
            // For example, index 0 with state Available gives false and true for the two SD flags,
            // so the button is enabled. Index 1 is enabled only when IsGoogleDriveReady is false,
            // and index -1 never enables it.
            IsEnabled.Value
                = (SelectedIndex.Value == 0 && !IsNeedSdCardPermission.Value && IsSdCardEnabled.Value) ||
                  (SelectedIndex.Value == 1 && !IsGoogleDriveReady.Value);
        }
        #endregion

        /// <summary>
        /// Asks whether to abandon the backup; answering Yes closes the app, and No leaves
        /// everything as it is.
        /// </summary>
        public async void ShowInterruptDialog()
        {
            var isExit = await _dialogService.DisplayAlertAsync("",
                DrarinixResources.BackupInterruption,
                AppResources.Yes, AppResources.No);

            if (isExit)
            {
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
            }
        }
        #endregion

        #region View Model Event

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // On return from the permission or authentication page, all statuses are refreshed off
            // the UI thread. The Google Drive check is awaited before UpdateButtonStatus so the
            // button sees the new flag.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                _ = Task.Run( async () =>
                {
                    UpdateExternalStorageStatus();
                    await UpdateGoogleDriveStatusAsync();
                    UpdateButtonStatus();
                });
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Read before the page appears, so the success handler knows whether to close the app.
            _hasLaunchType = parameters.HasLaunchType();

            // The first entry performs the same refresh as a return in Back mode.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                _ = Task.Run( async () =>
                {
                    UpdateExternalStorageStatus();
                    await UpdateGoogleDriveStatusAsync();
                    UpdateButtonStatus();
                });
            }
        }

        public void OnResume()
        {
            // Resuming rechecks only the SD card state, synchronously; the Google Drive flag keeps
            // its last value.
            UpdateExternalStorageStatus();
            UpdateButtonStatus();
        }

        public void OnSleep()
        {
        }
        #endregion

        #region Dispose pattern

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls do nothing.
            if (_disposed) return;

            _disposed = true;

            // When called from the finalizer (disposing is false), the managed _disposable is left
            // alone.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~DrarinixBackupPageViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
