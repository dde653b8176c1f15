/*
 * Shows one alert saying that recovering the account database failed, then closes the application
 * once the user dismisses it. The constructor starts Initialize without awaiting it, so the dialog
 * and the shutdown run after construction has already returned. The closer is fetched from the
 * global container rather than injected. Disposal releases the stream collection only on an
 * explicit Dispose call, and a guard flag makes repeated calls harmless.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using DRARINIX.Resources;
using System;
using System.Threading.Tasks;
using Prism.Services;
using System.Reactive.Disposables;
using Unity;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// データベース復元に失敗時のエラーダイアログ画面用ビューモデル
    /// </summary>
    public class AccountDbRecoveredErrorPageViewModel:IDisposable
    {
        /// <summary>
        /// ページダイアログサービス
        /// </summary>
        private IPageDialogService _pageDialogService;

        /// <summary>
        /// 破棄管理フラグ
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// ストリーム登録用コレクション
        /// </summary>
        protected CompositeDisposable _disposable = new CompositeDisposable();

        public AccountDbRecoveredErrorPageViewModel(IPageDialogService pageDialogService)
        {
            _pageDialogService = pageDialogService;
            // Initialize is async void and not awaited, so the constructor returns at once and an
            // exception thrown inside it never reaches the code that created this object.
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        internal async void Initialize()
        {
            await Task.Delay(50);  //一瞬追加でDelay入れないとアプリが落ちる可能性がある。
            // The accept label is null and the OK text fills the cancel slot, so a single button
            // is shown; the await ends only when it is tapped, and only then does the close below
            // run.
            await _pageDialogService.DisplayAlertAsync("", DrarinixResources.AccountDbRecoveredError, null, DrarinixResources.AccountDbRecoveredErrorOkButton);

            // 今後のすべての処理を無効にする(アプリケーションクローズ時はBackgroudなどからも処理が必要になったりする可能性もあるのでここからのみ使用する)
            DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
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
            // A second Dispose, whether explicit or from the finalizer, stops here, so the
            // collection is disposed at most once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // When called from the finalizer, disposing is false and managed members are left
            // untouched, because they may already have been finalized.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// ファイナライザメソッド
        /// </summary>
        ~AccountDbRecoveredErrorPageViewModel()
        {
            Dispose(false);
        }
    }
}
