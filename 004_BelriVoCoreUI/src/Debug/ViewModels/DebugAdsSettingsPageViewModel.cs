/*
 * Backs a debug page for ad settings. It exposes the model's ad display flag for binding, plus a
 * local interstitial visibility flag that two commands switch on and off. The model is initialized
 * with a new CommonDataStore whenever OnNavigatingTo runs. Dispose releases the
 * CompositeDisposable once, and that includes every model property handed out through the
 * IsShowAds getter, because each read adds it to the composite again.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    /// <summary>
    /// 広告の設定(デバッグ)のページのビューモデル
    /// </summary>
    public class DebugAdsSettingsPageViewModel : SettingsViewModelBase, INavigationAware
    {
        /// <summary>
        /// 広告の設定(デバッグ)のページのモデル
        /// </summary>
        private IDebugAdsSettingsPageModel _model;

        /// <summary>
        /// 広告の表示状態を取得するためのプロパティ
        /// </summary>
        public ReactiveProperty<bool> IsShowAds => _model.IsShowAds.AddTo(_disposable);


        /// <summary>
        /// インタースティシャル広告を表示するコマンド
        /// </summary>
        public ICommand ShowInterstitialAdCommand { get; }

        /// <summary>
        /// インタースティシャル広告が閉じられた時のコマンド
        /// </summary>
        public ICommand InterstitialAdClosedCommand { get; }
        
        
        // CompositeDisposableの初期化
        private CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// インタースティシャル広告の表示状態
        /// </summary>
        public ReactiveProperty<bool> IsInterstitialAdVisible { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">広告の設定(デバッグ)のページのモデル</param>
        public DebugAdsSettingsPageViewModel(IDebugAdsSettingsPageModel model)
        {
            // The model is only stored here. Its Initialize call waits until OnNavigatingTo, which
            // supplies a fresh CommonDataStore.
            _model = model;

            // コマンドの初期化
            ShowInterstitialAdCommand = new Command(() =>
            {
                // Only the flag changes here, and nothing else in this class shows an ad, so the
                // visible effect depends on whatever observes IsInterstitialAdVisible.
                IsInterstitialAdVisible.Value = true;
            });

            InterstitialAdClosedCommand = new Command(() =>
            {
                // Resetting to false matters because ReactiveProperty by default notifies only on
                // a changed value, so the next show command can raise a false-to-true change
                // again.
                IsInterstitialAdVisible.Value = false;
            });
        }

        /// <summary>
        /// ページが離れた時の処理
        /// </summary>
        /// <param name="parameters">リクエストパラメータ</param>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// ページが遷移した時の処理
        /// </summary>
        /// <param name="parameters">リクエストパラメータ</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// ページが遷移しはじめる時の処理
        /// </summary>
        /// <param name="parameters">リクエストパラメータ</param>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // 初期化処理
            _model.Initialize(new CommonDataStore());
        }

        /// <summary>
        /// Guards Dispose(bool) so the release runs at most once, whether it is reached from
        /// Dispose or from the finalizer.
        /// </summary>
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal has already done the work, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                // 何もしない
                return;
            }

            // Set before releasing anything, so any further call returns at the guard above.
            _disposed = true;

            // On the finalizer path (false) the composite is left alone, because other managed
            // objects may already have been finalized by then.
            if (disposing)
            {
                // CompositeDisposableの破棄
                _disposable.Dispose();
            }
        }

        ~DebugAdsSettingsPageViewModel()
        {
            // Passes false so that only the disposed flag is touched.
            Dispose(false);
        }
    }
}
