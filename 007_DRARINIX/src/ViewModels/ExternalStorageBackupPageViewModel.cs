/*
 * Asks the platform for storage access for backups and stores the location that is granted.
 * Running the command subscribes to the external storage action, then opens its permission screen
 * tagged "backup". While a request is open, a held subscription blocks duplicates. The result
 * handler drops the subscription, which allows another attempt. A grant saves the returned URI and
 * goes back; a cancel keeps the user on this page. Disposing the view model also ends a
 * subscription that is still waiting.
 */
using BelriVo.Core.Dependency;
using DRARINIX.Extensions;
using DRARINIX.InAppBackup;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Reactive.Disposables;
using Unity;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// 外部ストレージバックアップ許可画面用ビューモデル
    /// </summary>
    public class ExternalStorageBackupPageViewModel : INavigationAware, INavigatedAware, INavigatingAware, IDisposable
    {
        /// <summary>
        /// ナビゲーションサービス
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// 開始したバックアップ復元アクティビティの終了イベントを購読するObserver
        /// </summary>
        private IDisposable _filePickerSubscription;

        /// <summary>
        /// 許可画面でファイル選択されたときに実行するコマンド
        /// </summary>
        public DelegateCommand ExecuteCommand { get; }

        /// <summary>
        /// 破棄管理フラグ
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// 破棄管理
        /// </summary>
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService"></param>
        public ExternalStorageBackupPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            ExecuteCommand = new DelegateCommand(RequestPermission);
        }

        /// <summary>
        /// システムの外部ストレージのバックアップ及び復元におけるストレージアクセス許可要求を行う
        /// </summary>
        private void RequestPermission()
        {
            // A non-null subscription means a permission screen has been requested and has not yet
            // reported back, so a second tap before the native screen opens is ignored.
            if (_filePickerSubscription != null)
            {
                // ネイティブの画面が開く前に二回呼ばれたときの対策
                return;
            }

            // The action is resolved at the moment of the request, so each request works with
            // whatever instance the container returns then.
            var externalStorageAction = DependencyManager.Instance.Container.Resolve<IExternalStorageAction>();
            // バックアップ識別子を渡して、許可画面を開く
            _filePickerSubscription = externalStorageAction.Subscribe(OnActivityFinished);
            // Adding the subscription to the collection ends it if the page is disposed while the
            // permission screen is still open.
            _diposable.Add(_filePickerSubscription);
            // The subscription is made before the screen is started, so a result reported right
            // away is not missed.
            externalStorageAction.StartPermissionScreen("backup");
        }

        /// <summary>
        /// 許可画面からの戻り値を受け取る処理
        /// </summary>
        /// <param name="e">許可アクティビティの結果</param>
        private void OnActivityFinished(ExternalStoragePermissionEventValues e)
        {
            // ファイルピッカーの後処理
            _filePickerSubscription?.Dispose();
            // Clearing the field reopens the guard in RequestPermission, so after a cancel the
            // user can tap again and retry.
            _filePickerSubscription = null;

            // ファイルピッカーの実行結果を判定
            switch (e.Type)
            {
                // Only a grant leaves the page: the URI is saved through ExternalStorageManager,
                // and the returned navigation task is not awaited.
                case ExternalStoragePermissionEventType.Granted:
                    // 許可されたときは取得したパスを保存する
                    ExternalStorageManager.SaveUri(e.Uri);

                    // 画面を戻す
                    _navigationService.GoBackAsync();

                    break;
                // After a cancel the page stays open, and because the subscription was already
                // cleared, the command can start a fresh request.
                case ExternalStoragePermissionEventType.Canceled:
                    // 許可しないようにキャンセルされたときは何もしない
                    break;
                default:
                    // Any result type other than Granted or Canceled throws from inside the
                    // subscription callback, after the subscription has already been released.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        /// <inheritdoc />
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the collection is released at most once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                // Only an explicit Dispose releases the collection, which may still hold the
                // pending subscription.
                _diposable.Dispose();
            }
        }

        /// <summary>
        /// ファイナライザメソッド
        /// </summary>
        ~ExternalStorageBackupPageViewModel()
        {
            Dispose(false);
        }
    }
}
