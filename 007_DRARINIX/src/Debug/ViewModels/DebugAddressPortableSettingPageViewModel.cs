using System;
using System.Reactive.Disposables;
using Prism.Commands;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Resources;
using Unity;
using DRARINIX.Debug.Models;

namespace DRARINIX.Debug.ViewModels
{
    /// <summary>
    /// デバッグ - 引き継ぎ設定ページのView Model
    /// </summary>
    public class DebugAddressPortableSettingPageViewModel
    {
        /// <summary>
        /// Source of every URL and selection index on this page; this view model only forwards the
        /// model's values and commands.
        /// </summary>
        private readonly IDebugAddressPortableSettingPageModel _model;

        /// <summary>
        /// Set on the first Dispose(bool) call, so cleanup runs at most once.
        /// </summary>
        private bool _disposed = default(bool);

        // 本番環境
        // 本番環境 申し込み画面URL
        public string ProdRegistrationUrl => _model.ProdRegistrationUrl;

        // 本番環境 マイページ画面URL
        public string ProdMyPageUrl => _model.ProdMyPageUrl;
      
        // 本番環境 アカウント再設定画面URL
        public string ProdReProvUrl => _model.ProdReProvUrl;

        // 開発環境
        // 開発環境 申し込み画面URL
        public string DevRegistrationUrl => _model.DevRegistrationUrl;

        // 開発環境 マイページ画面URL
        public string DevMyPageUrl => _model.DevMyPageUrl;

        // 開発環境 アカウント再設定画面URL
        public string DevReProvUrl => _model.DevReProvUrl;      

        // 申し込み画面URL
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Each read registers the model's property with _disposable again, so disposing this view
        /// model also disposes properties the model owns.
        /// </summary>
        public ReactiveProperty<string> RegistrationUrl => _model.RegistrationUrl.AddTo(_disposable);

        // マイページ画面URL
        public ReactiveProperty<string> MyPageUrl => _model.MyPageUrl.AddTo(_disposable);

        // アカウント再設定画面URL
        public ReactiveProperty<string> ReProvUrl => _model.ReProvUrl.AddTo(_disposable);

        // 申し込み画面URL選択位置
        public ReactiveProperty<int> RegistrationUrlSelectedIndex => _model.RegistrationUrlSelectedIndex.AddTo(_disposable);

        // マイページ画面URL選択位置
        public ReactiveProperty<int> MyPageUrlSelectedIndex => _model.MyPageUrlSelectedIndex.AddTo(_disposable);

        // アカウント再設定画面URL選択位置
        public ReactiveProperty<int> ReProvUrlSelectedIndex => _model.ReProvUrlSelectedIndex.AddTo(_disposable);

        // 申し込み画面URL入力ダイアログを表示する
        public DelegateCommand InputRegistrationUrlCommand { get; }
        // マイページ画面URL入力ダイアログを表示する
        public DelegateCommand InputMyPageUrlCommand { get; }
        // アカウント再設定画面URL入力ダイアログを表示する
        public DelegateCommand InputReProvUrlCommand { get; }
        /// <summary>
        /// 入力ダイアログのサービス
        /// </summary>
        [Unity.Dependency]
        public IEditorAlertService EditorAlertService { get; set; }

        /// <summary>
        /// EditorAlertService is injected by Unity after construction, so the commands read it only
        /// when they run, never here.
        /// </summary>
        public DebugAddressPortableSettingPageViewModel(IDebugAddressPortableSettingPageModel model)
        {
            _model = model;

            // 申し込み画面URL入力ダイアログを表示する
            InputRegistrationUrlCommand = new DelegateCommand(() =>
            {
                // The entered text is written before UpdateSelection runs, so the model sees the
                // new URL.
                var okCommand = new DelegateCommand<EditorAlertResult>(result =>
                {
                    RegistrationUrl.Value = result.EntryValue;
                    _model.UpdateSelection();
                });
                // Cancel keeps the current URL but still calls UpdateSelection, so the model is
                // refreshed whichever button is pressed.
                var cancelCommand = new DelegateCommand(() =>
                {
                    _model.UpdateSelection();
                });
                // The dialog opens filled with the current value, so OK with no edit keeps it.
                EditorAlertService.Show("申し込み画面URL", RegistrationUrl.Value, new EditorAlertAction { Title = AppResources.OK, Command = okCommand }, new EditorAlertAction { Title = AppResources.Cancel, Command = cancelCommand }, 2048, "https://www.carrier.example/");
            });

            // マイページ画面URL入力ダイアログを表示する
            InputMyPageUrlCommand = new DelegateCommand(() =>
            {
                // Same flow as the registration dialog, applied to the my-page URL.
                var okCommand = new DelegateCommand<EditorAlertResult>(result =>
                {
                    MyPageUrl.Value = result.EntryValue;
                    _model.UpdateSelection();
                });
                var cancelCommand = new DelegateCommand(() =>
                {
                    _model.UpdateSelection();
                });
                EditorAlertService.Show("マイページ画面URL", MyPageUrl.Value, new EditorAlertAction { Title = AppResources.OK, Command = okCommand }, new EditorAlertAction { Title = AppResources.Cancel, Command = cancelCommand }, 2048, "https://www.carrier.example/");
            });
            
            // アカウント再設定画面URL入力ダイアログを表示する
            InputReProvUrlCommand = new DelegateCommand(() =>
            {
                // Same flow as the registration dialog, applied to the account-reset URL.
                var okCommand = new DelegateCommand<EditorAlertResult>(result =>
                {
                    ReProvUrl.Value = result.EntryValue;
                    _model.UpdateSelection();
                });
                var cancelCommand = new DelegateCommand(() =>
                {
                    _model.UpdateSelection();
                });
                EditorAlertService.Show("アカウント再設定画面URL", ReProvUrl.Value, new EditorAlertAction { Title = AppResources.OK, Command = okCommand }, new EditorAlertAction { Title = AppResources.Cancel, Command = cancelCommand }, 2048, "https://www.carrier.example/");
            });
        }

        /// <summary>
        /// Releases all resource used by the <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose()"/> when you are finished using the <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/>.
        /// The <see cref="Dispose()"/> method leaves the <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> in an unusable
        /// state. After calling <see cref="Dispose()"/>, you must release all references to the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> so the garbage collector can reclaim the memory that the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> was occupying.</remarks>
        public void Dispose()
        {
            // Runs the managed cleanup, then skips the finalizer, which would have nothing left to
            // do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> is
        /// reclaimed by garbage collection.
        /// </summary>
        ~DebugAddressPortableSettingPageViewModel()
        {
            // Passes false, so _disposable is never touched on the finalizer thread.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resource used by the <see cref="DRARINIX.Debug.ViewModels.DebugAddressPortableSettingPageViewModel"/> object.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) 
            {
                return;
            }

            // Marked before cleanup, so a nested or repeated call returns early.
            _disposed = true;

            if (disposing) 
            {
                _disposable.Dispose();
            }
        }
    }
}
