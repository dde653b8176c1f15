using System;
using BelriVo.Core.UI;
using BelriVo.Core.Services;
using BelriVo.Core.Dependency;
using Prism.Commands;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using DRARINIX.Models; 
using DRARINIX.Extensions;
using DRARINIX.ImapProvisioning;
using System.Reactive.Disposables;

using DRARINIX.Debug.Models;

namespace DRARINIX.Debug.ViewModels
{
    /// <summary>
    /// デバッグ用 - 初期設定ページのView Model
    /// </summary>
    public class DebugInitialSettingPageViewModel
    {
        /// <summary>
        /// Supplies the package, version and user-agent values shown on this page.
        /// </summary>
        private readonly IDebugInitialSettingPageModel _model;

        private bool _disposed = default(bool);

        // パッケージ名を表示する
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Each read registers the model's property with _disposable, so disposing this view model
        /// also disposes properties the model owns.
        /// </summary>
        public ReactiveProperty<string> PackageName => _model.PackageName.AddTo(_disposable);

        // バージョン名を表示する
        public ReactiveProperty<string> VersionName => _model.VersionName.AddTo(_disposable);

        // バージョンコードを表示する
        public ReactiveProperty<string> VersionCode => _model.VersionCode.AddTo(_disposable);

        // UA文字列を表示する
        public ReactiveProperty<string> UserAgent => _model.UserAgent.AddTo(_disposable);


        // 通常起動を行う
        public DelegateCommand LaunchNormalCommand { get; }

        // 開発サーバに接続して引き継ぎを行う
        public DelegateCommand ProviDevelopmentServerCommand { get; }

        // プロビ得IMAP取得 -> MIMAPで引き継ぎを行う
        public DelegateCommand ProviAsMImapCommand { get; }

        // シナリオ B のIMAPアカウント作成を呼ぶ
        public DelegateCommand CreateImapCommand { get; }

        // シナリオ C のM-IMAPアカウント作成を呼ぶ
        public DelegateCommand CreateMImapCommand { get; }

        // Debug メニューの SIM 情報設定ページを開く
        public DelegateCommand OpenDebugSimSettingCommand { get; }

        // 引き継ぎ設定ページを開く
        public DelegateCommand OpenDebugAddressPortabilitySettingCommand { get; }

        // ポーリング設定ページを開く
        public DelegateCommand OpenDebugPollingSettingCommand { get; }

        // デバッグメニューを開く
        public DelegateCommand OpenDebugMenuCommand { get; }

        // クリップボードにコピーする
        public DelegateCommand<string> CopyStringCommand { get; }

        /// <summary>
        /// Kept for the commands built in the constructor.
        /// </summary>
        internal INavigationHandler NavigationHandler { get; }
        internal INavigationService NavigationService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInitialSettingPageViewModel"/> class.
        /// </summary>
        public DebugInitialSettingPageViewModel(INavigationHandler navigationHandler, INavigationService navigationService, IDebugInitialSettingPageModel model)
        {
            _model = model;
            NavigationHandler = navigationHandler;
            NavigationService = navigationService;

            // 通常起動を行う
            LaunchNormalCommand = new DelegateCommand(() =>
            {
                // Hands the choice of the next page to NavigationHandler with
                // LaunchAction.Migration, unlike the other commands, which name their target page
                // directly.
                NavigationHandler.GotoNextPage(LaunchAction.Migration, NavigationService);
            });

            // プロビジョンサーバから IMAPアカウント情報を取得して、MIMAP へ引き継ぐ
            ProviAsMImapCommand = new DelegateCommand(() =>
            {
                // Production server together with M-IMAP mode; the account setting page reads both
                // from these parameters.
                var parameter = new NavigationParameters()
                    .SetServerConfigurationType(ServerConfigurationType.Production)
                    .SetAccountSettingMode(AccountSettingMode.Mimap);
                // The returned task is not awaited, so the command returns before navigation
                // finishes.
                NavigationService.NavigateAsync("DrarinixAccountSettingPage", parameter);
            });

            // 開発サーバに接続して引き継ぎを行う
            ProviDevelopmentServerCommand = new DelegateCommand(() =>
            {
                // Only the server type is passed here; no account setting mode is set.
                var parameter = new NavigationParameters()
                    .SetServerConfigurationType(ServerConfigurationType.Development);
                NavigationService.NavigateAsync("DrarinixAccountSettingPage", parameter);
            });


            // シナリオBのIMAPアカウント作成を呼ぶ
            CreateImapCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("ImapAccountCreatePage");
            });

            // シナリオCのM-IMAPアカウント作成を呼ぶ
            CreateMImapCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("MimapAccountCreatePage");
            });

            // Debug メニューの SIM 情報設定ページを開く
            OpenDebugSimSettingCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("DebugSimInformationSettingPage");
            });

            // 引き継ぎ設定ページを開く
            OpenDebugAddressPortabilitySettingCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("DebugAddressPortableSettingPage");
            });

            // ポーリング設定ページを開く
            OpenDebugPollingSettingCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("DebugPollingSettingPage");
            });

            // デバッグメニューを開く
            OpenDebugMenuCommand = new DelegateCommand(() =>
            {
                NavigationService.NavigateAsync("DebugMenuPage");
            });

            // クリップボードにコピーする
            CopyStringCommand = new DelegateCommand<string>((arg) =>
            {
                // The clipboard service is resolved from the shared container each time the
                // command runs rather than injected; arg is passed through unchanged.
                DependencyManager.Instance.Container.Resolve<IClipboardService>().CopyToClipboardString(arg, null);
            });
        }

        /// <summary>
        /// Releases all resource used by the <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/>.
        /// The <see cref="Dispose()"/> method leaves the <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> in an unusable
        /// state. After calling <see cref="Dispose()"/>, you must release all references to the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> so the garbage collector can reclaim the memory that the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> was occupying.</remarks>
        public void Dispose()
        {
            Dispose(true);
            // Called after cleanup, so the finalizer never runs for an instance that was already
            // disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> is
        /// reclaimed by garbage collection.
        /// </summary>
        ~DebugInitialSettingPageViewModel()
        {
            // Passes false, so _disposable is left alone during finalization.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resource used by the <see cref="DRARINIX.Debug.ViewModels.DebugInitialSettingPageViewModel"/> object.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) 
            {
                return;
            }

            // Marked before cleanup, so later calls return without disposing again.
            _disposed = true;

            if (disposing) 
            {
                _disposable.Dispose();
            }
        }
    }
}
