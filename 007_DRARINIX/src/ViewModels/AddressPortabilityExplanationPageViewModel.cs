/*
 * View model for the screen that explains address portability and offers a single action: a
 * command that pushes the address portability setting page by its registered name. The navigation
 * hook methods are empty, so the page needs no parameters and sends none. Disposal follows the
 * usual pattern, and nothing is added to the collection it releases.
 */
using BelriVo.Core.UI.ViewModels;
using Prism.Commands;
using Prism.Navigation;
using System.Reactive.Disposables;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// アドレスポータビリティ説明画面用ビューモデル
    /// </summary>
    public class AddressPortabilityExplanationPageViewModel : CustomNavigationViewModelBase
    {
        /// <summary>
        /// ナビゲーションサービス
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// 破棄管理フラグ
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// ストリーム登録用コレクション
        /// </summary>
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();

        /// <summary>
        /// アドレスポータビリティ設定画面へ移動するコマンド
        /// </summary>
        public DelegateCommand GoToAddressPortabilitySettingPageCommand { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス<see cref="INavigationService"/></param>
        public AddressPortabilityExplanationPageViewModel(INavigationService navigationService)
          : base(navigationService)
        {
            _navigationService = navigationService;
            // The command has no CanExecute predicate, so it is always enabled and may push the
            // setting page again if it is tapped twice quickly.
            GoToAddressPortabilitySettingPageCommand = new DelegateCommand(GoToAddressPortabilitySettingPage);
        }

        /// <summary>
        /// アドレスポータビリティ設定画面へ移動
        /// </summary>
        public async void GoToAddressPortabilitySettingPage()
        {
            // The page is found by the string key it was registered under, so renaming that
            // registration without changing this string breaks this navigation.
            await _navigationService.NavigateAsync("DrarinixAddressPortabilitySettingPage");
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

            System.GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Only an explicit Dispose releases the collection; the finalizer path skips managed
            // objects.
            if (disposing)
            {
                _diposable.Dispose();
            }
        }

        /// <summary>
        /// ファイナライザメソッド
        /// </summary>
        ~AddressPortabilityExplanationPageViewModel()
        {
            Dispose(false);
        }
    }
}
