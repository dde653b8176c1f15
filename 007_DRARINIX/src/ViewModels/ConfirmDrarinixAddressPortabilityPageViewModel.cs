/*
 * View model for the address portability confirmation page, which offers two choices: move on to
 * the address portability setting page, or shut the application down. Both choices are exposed as
 * parameterless commands built in the constructor. Closing goes through the application closer
 * resolved from the global container, not through navigation. The navigation hooks are empty, and
 * disposal releases a stream collection that nothing in this class fills.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Reactive.Disposables;
using Unity;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// KDDIアドレスポータビリティ確認画面用ビューモデル
    /// </summary>
    public class ConfirmDrarinixAddressPortabilityPageViewModel : IDisposable, INavigationAware, INavigatedAware, INavigatingAware
    {
        /// <summary>
        /// ナビゲーションサービス
        /// </summary>
        private INavigationService _navigationService;

        /// <summary>
        /// 破棄管理フラグ
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// アドレスポータビリティ設定画面へ移動コマンド
        /// </summary>
        public DelegateCommand GoToAddressPortabilitySettingPageCommand { get; }

        /// <summary>
        /// アプリケーションを閉じるコマンド
        /// </summary>
        public DelegateCommand CloseAppCommand { get; }

        /// <summary>
        /// ストリーム登録用コレクション
        /// </summary>
        protected CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService"></param>
        public ConfirmDrarinixAddressPortabilityPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            GoToAddressPortabilitySettingPageCommand = new DelegateCommand(GoToAddressPortabilitySettingPage);
            // Both commands lack a CanExecute predicate, so both buttons stay enabled for the
            // whole life of the page.
            CloseAppCommand = new DelegateCommand(CloseApp);
        }

        /// <summary>
        /// アドレスポータビリティ設定画面へ移動
        /// </summary>
        public async void GoToAddressPortabilitySettingPage()
        {
            // This is async void, so a navigation failure is not observed by the command that
            // triggered it.
            await _navigationService.NavigateAsync("DrarinixAddressPortabilitySettingPage");
        }

        /// <summary>
        /// アプリケーションを閉じる
        /// </summary>
        public void CloseApp()
        {
            // 今後のすべての処理を無効にする(アプリケーションクローズ時はBackgroudなどからも処理が必要になったりする可能性もあるのでここからのみ使用する)
            DependencyManager.Instance.Container.Resolve<IApplicationCloser>().CloseApplication(true);
        }

        /// <inheritdoc />
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <inheritdoc />
        public void OnNavigatedTo(NavigationParameters parameters)
        {           
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(NavigationParameters parameters)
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
            // Repeated Dispose calls return here, so the release below happens at most once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // The finalizer passes false, so managed members are only released through an explicit
            // Dispose.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// ファイナライザメソッド
        /// </summary>
        ~ConfirmDrarinixAddressPortabilityPageViewModel()
        {
            Dispose(false);
        }
    }
}
