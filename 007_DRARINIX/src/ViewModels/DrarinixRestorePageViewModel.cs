/*
 * View model for a restore screen that lets the user pick the SD card (index 0) or Google Drive
 * (index 1) as the source, checks that source's readiness and enables or disables the execute
 * button. Pressing execute shows a cancellable progress dialog and asks the model to start the
 * restore. The model's progress and result events come back through two subscriptions that run on
 * the UI context and update or close the shared _dialog field. Navigation callbacks and OnResume
 * re-read storage and Drive state, and Dispose releases the model, subscriptions and every dialog
 * through one CompositeDisposable.
 */
using System;
using System.Reactive.Disposables;
using Prism.Commands;
using Prism.Services;
using DRARINIX.Models;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DRARINIX.Extensions;
using DRARINIX.Resources;
using DRARINIX.InAppBackup;
using Unity;
using Unity.Resolution;
using System.Text;
using BelriVo.Core.Utility;
using Prism.AppModel;

namespace DRARINIX.ViewModels
{
    public class DrarinixRestorePageViewModel : IDrarinixRestorePageViewModel, INavigationAware, IDisposable, IApplicationLifecycleAware
    {
        private const string LogTag = "DrarinixRestorePageViewModel";

        /// <summary>
        ///     Disposing completed flag.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Holds only the most recently shown dialog: the progress dialog, or the canceling dialog
        /// once the user cancels. Event handlers hide or update whichever one is current.
        /// </summary>
        private CommonProgressDialog _dialog;

        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDrarinixRestorePageModel _model;
        /// <summary>
        /// Subscription disposable manager
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly IExternalStorageManager _externalStorageManager;

        /// <summary>
        /// Starts at -1, so no source is selected and the button rules below treat it as neither SD
        /// card nor Google Drive.
        /// </summary>
        public ReactiveProperty<int> SelectedIndex { get; } = new ReactiveProperty<int>(-1);
        public ReactiveProperty<bool> IsEnabled { get; } = new ReactiveProperty<bool>(false);

        public ReactiveProperty<bool> IsSdCardEnabled { get; } = new ReactiveProperty<bool>(true);
        /// <summary>
        /// SDカード使用に許可が必要かどうか
        /// </summary>
        public ReactiveProperty<bool> IsNeedSdCardPermission { get; } = new ReactiveProperty<bool>(true);
        /// <summary>
        /// Set from IsNeedAuthenticationOrAnalyticsConsent, so true means Drive still needs
        /// authentication or consent; UpdateButtonStatus negates it.
        /// </summary>
        public ReactiveProperty<bool> IsGoogleDriveReady { get; } = new ReactiveProperty<bool>(true);
        public DelegateCommand ExecuteCommand { get; }
        public DelegateCommand RadioButtonClicked1 { get; }
        public DelegateCommand RadioButtonClicked2 { get; }

        private bool _hasLaunchType { get; set; }
        /// <summary>
        /// Captures the synchronization context of the constructing thread;
        /// FromCurrentSynchronizationContext throws if there is none, so the view model must be
        /// built on the UI thread.
        /// </summary>
        private TaskFactory _taskFactory { get; } =
            new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        public DrarinixRestorePageViewModel(IDrarinixRestorePageModel model, IPageDialogService dialogService, INavigationService navigationService)
        {
            ExecuteCommand = new DelegateCommand(ButtonClickedAsync);
            RadioButtonClicked1 = new DelegateCommand(() =>
            {
                OnRadioButtonClickedAsync(0);
            });
            RadioButtonClicked2 = new DelegateCommand(() =>
            {
                OnRadioButtonClickedAsync(1);
            });

            _model = model;
            // The model is disposed together with the subscriptions when this view model is
            // disposed.
            _model.AddTo(_disposable);

            _dialogService = dialogService;
            _navigationService = navigationService;

            // Result events are handled on the captured UI context because the handler hides
            // dialogs and shows alerts.
            _model.EventSubject.Subject.Subscribe(e => _taskFactory.StartNew(async () =>
            {
                await HandleBackupRestoreEventAsync(e);
            })).AddTo(_disposable);

            // Progress events are handled on the UI context as well; they assume _dialog is
            // already set by ShowProgressDialog.
            _model.EventSubject.ProgressSubject.Subscribe(e =>
                _taskFactory.StartNew(() => { HandleBackupRestoreProgressEvent(e); })).AddTo(_disposable);

            _externalStorageManager = DependencyManager.Instance.Container.Resolve<IExternalStorageManager>();
        }

        private void ShowProgressDialog(BackupRestoreStorageType type)
        {
            // Every dialog is added to _disposable, so dialogs replaced in _dialog are still
            // disposed with the view model.
            _dialog = new CommonProgressDialog().AddTo(_disposable);
            var properties = new ProgressDialogProperty
            {
                Title = DrarinixResources.RestoreExecutingTitle,
                Message = GetProgressDialogMessage(type),
                AllowCancel = true,
                AllowCancelOnTouchOutside = false,
                ShowProgressBar = true,
                ProgressMax = 100,
                ProgressNumberFormat = DrarinixResources.BackupRestoreProgressPercent,
                HideProgressPercentFormat = true,
                OnCanceled = () =>
                {
                    // Cancel asks the model to stop, then swaps the progress dialog for a
                    // non-cancellable canceling dialog; the later result event hides that one.
                    _model.Cancel();
                    _dialog.HideDialog();
                    ShowCancelingDialog();
                }
            };

            _dialog.ShowDialog(properties);
        }

        private string GetProgressDialogMessage(BackupRestoreStorageType type)
        {
            var builder = new StringBuilder();
            builder.Append(DrarinixResources.BackupRestoreExecutingMessage);
            // The SD card message gets a second line; Google Drive uses the base message alone;
            // any other type throws.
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

        private void ShowCancelingDialog()
        {
            _dialog = new CommonProgressDialog().AddTo(_disposable);
            var properties = new ProgressDialogProperty
            {
                Message = DrarinixResources.Canceling,
                AllowCancel = false,
                AllowCancelOnTouchOutside = false
            };
            _dialog.ShowDialog(properties);
        }

        public async void ButtonClickedAsync()
        {
            // Only the Google Drive choice needs network; when Wi-Fi is out of range the user must
            // confirm mobile data, and declining returns before any dialog or restore starts.
            if (SelectedIndex.Value == 1)
            {
                var networkInfo = DependencyManager.Instance.Container.Resolve<INetworkInfo>();
                if (networkInfo.IsOutOfRange(NetworkType.Wifi))
                {
                    if (!await _dialogService.DisplayAlertAsync(
                        DrarinixResources.ConfirmToUseMobileNetwork,
                        DrarinixResources.ConfirmToUseMobileNetworkMessage,
                        DrarinixResources.Start,
                        AppResources.Cancel))
                    {
                        return;
                    }
                }
            }
            var type = GetStorageType();
            ShowProgressDialog(type);
            _model.StartRestore(type);
        }

        private BackupRestoreStorageType GetStorageType()
        {
            // Any index other than 0, including the initial -1, maps to GoogleDrive.
            return SelectedIndex.Value == 0 ?
                BackupRestoreStorageType.SdCard : BackupRestoreStorageType.GoogleDrive;
        }

        private void HandleBackupRestoreProgressEvent(BackupRestoreProgressEvent e)
        {
            // The storage line is rebuilt from the current selection, giving a message such as the
            // step wording, a blank line, then the executing message.
            var type = GetProgressDialogMessage(GetStorageType());
            var message = e.Wording + "\n\n" + type;
            _dialog.UpdateProgress(e.Progress, message);
        }

        private async Task HandleBackupRestoreEventAsync(BackupRestoreEvent e)
        {
            // Any result hides the current dialog first, whether progress or canceling.
            _dialog.HideDialog();
            if (e.Type == BackupRestoreEventType.Complete)
            {
                await _dialogService.DisplayAlertAsync(DrarinixResources.RestoreCompleteTitle, e.Wording, AppResources.Close);
                // When the page was opened with a launch type, a completed restore closes the
                // application after the alert is dismissed.
                if (_hasLaunchType)
                {
                    DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
                }
            }
            else
            {
                // Failures and other non-complete results show the model's wording with an empty
                // title.
                await _dialogService.DisplayAlertAsync("", e.Wording, AppResources.Close);
            }
        }

        public async void OnRadioButtonClickedAsync(int index)
        {
            switch(index)
            {
                case 0:
                    await CheckExternalStorageStateAsync();
                    break;
                case 1:
                    await CheckGoogleDriveStateAsync();
                    break;
                default:
                    // Indices other than 0 or 1 simply enable the button without any check.
                    IsEnabled.Value = true;
                    break;
            }
        }

        private async Task CheckExternalStorageStateAsync()
        {
            // Passes true to GetStorageType; both PermissionRequired and Available open the
            // external storage page, differing only in the button state; Unavailable stays here,
            // and any other state throws.
            switch (_externalStorageManager.GetStorageState(true))
            {
                case ExternalStorageState.PermissionRequired:
                    IsEnabled.Value = false;
                    await _navigationService.NavigateAsync("ExternalStorageRestorePage");
                    break;
                case ExternalStorageState.Unavailable:
                    IsEnabled.Value = false;
                    break;
                case ExternalStorageState.Available:
                    IsEnabled.Value = true;
                    await _navigationService.NavigateAsync("ExternalStorageRestorePage");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async Task CheckGoogleDriveStateAsync()
        {
            // Both branches open the authentication page; the check only decides whether the
            // button starts enabled.
            if (await GoogleDriveUtility.IsNeedAuthenticationOrAnalyticsConsent())
            {
                IsEnabled.Value = false;
                await _navigationService.NavigateAsync("GoogleDriveAuthenticationPage");
            }
            else
            {
                IsEnabled.Value = true;
                await _navigationService.NavigateAsync("GoogleDriveAuthenticationPage");
            }
        }

        private void UpdateExternalStorageStatus()
        {
            var state = _externalStorageManager.GetStorageState(true);
            // For example, PermissionRequired gives IsNeedSdCardPermission true and
            // IsSdCardEnabled true, while Unavailable gives false and false.
            IsNeedSdCardPermission.Value = state == ExternalStorageState.PermissionRequired;
            IsSdCardEnabled.Value = state != ExternalStorageState.Unavailable;
        }

        private async Task UpdateGoogleDriveStatusAsync()
        {
            IsGoogleDriveReady.Value = await GoogleDriveUtility.IsNeedAuthenticationOrAnalyticsConsent();
        }

        private void UpdateButtonStatus()
        {
            // SdCard利用可能
            var sdCard = SelectedIndex.Value == 0 &&
                         !IsNeedSdCardPermission.Value &&
                         IsSdCardEnabled.Value;
            // グーグルドライブ利用可能
            var googleDrive = SelectedIndex.Value == 1 &&
                              !IsGoogleDriveReady.Value;
            // With SelectedIndex -1 both terms are false, so the button stays disabled until a
            // source is chosen.
            IsEnabled.Value = sdCard || googleDrive;
        }

        public async void ShowInterruptDialog()
        {
            // Yes closes the application; No leaves the screen as it is.
            var result = await _dialogService.DisplayAlertAsync("",
                DrarinixResources.RestoreInterruption,
                AppResources.Yes,
                AppResources.No);
            if (result)
            {
                DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
            }
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Xamarinでのページ遷移終了時に呼び出される。
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Returning from the storage or authentication pages refreshes all state; the work
            // runs through Task.Run, off the calling thread.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                // Order matters: both source states must be updated before UpdateButtonStatus
                // reads them.
                Task.Run(async () =>
                {
                    // 外部接続の権限を更新
                    UpdateExternalStorageStatus();
                    // グーグルドライブ利用可能かの状態を更新
                    await UpdateGoogleDriveStatusAsync();
                    // ボタンの状態の更新
                    UpdateButtonStatus();
                });
            }
        }

        /// <summary>
        /// ページにナビゲートする前に呼び出される
        /// </summary>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Recorded on every navigation and read later when a restore completes.
            _hasLaunchType = parameters.HasLaunchType();

            // First arrival refreshes state here; Back arrivals are handled in OnNavigatedTo
            // instead.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                Task.Run(async () =>
                {
                    // 外部接続の権限を更新
                    UpdateExternalStorageStatus();
                    // グーグルドライブ利用可能かの状態を更新
                    await UpdateGoogleDriveStatusAsync();
                    // ボタンの状態の更新
                    UpdateButtonStatus();
                });
            }
        }

        /// <summary>
        /// On resume only SD card state is re-read, since permission may change outside the app;
        /// the Google Drive flag keeps its last value.
        /// </summary>
        public void OnResume()
        {
            // 外部接続の権限を更新
            UpdateExternalStorageStatus();
            // ボタンの状態の更新
            UpdateButtonStatus();
        }

        public void OnSleep()
        {
        }

        public void Dispose()
        {
            // Finalization is suppressed because managed resources are already released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 実装クラスで管理するインスタンス
        /// 継承先のDispose()で使用する場合は初期化が終わっていなければならない。
        /// </summary>
        /// <param name="disposing">通常のDispose処理を行うかどうか</param>
        protected virtual void Dispose(bool disposing)
        {
            // 既に処理が完了していたら通らない
            if (_disposed)
            {
                // Repeat calls do nothing, so dispose may be called more than once.
                return;
            }

            _disposed = true;

            // From the finalizer disposing is false, so the managed CompositeDisposable is left
            // untouched.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// ファイナライザ
        /// </summary>
        ~DrarinixRestorePageViewModel()
        {
            // Passes false so only the flag is set during finalization.
            Dispose(false);
        }
    }
}
