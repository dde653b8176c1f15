/*
 * Extends the shared account-details helper with a web sign-in step and handling for coming back
 * to the page. Init keeps the page model, but only when it is the DRARINIX model, and subscribes
 * to its WebAuthRequested event. Each request from that event opens SimpleWebAuthPage with a base
 * URL and data. When the page is reached again, DispatchOnNavigatedTo passes the URL it was given
 * to the model. Init must run first, and Dispose removes the subscription that Init added.
 */
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Extensions;
using DRARINIX.Models;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// KDDI用アカウント詳細一覧ViewModelヘルパー。
    /// </summary>
    public class DrarinixAccountDetailsPageViewModelHelper : AccountDetailsPageViewModelHelper
    {
        /// <summary>
        /// タグ。
        /// </summary>
        private const string TAG = nameof(DrarinixAccountDetailsPageViewModelHelper);

        #region -- Fields --

        /// <summary>
        /// Taskファクトリ。
        /// </summary>
        private TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        /// <summary>
        /// KDDI用アカウント詳細一覧ページモデル。
        /// </summary>
        internal DrarinixAccountDetailsPageModel _drarinixAccountDetailsPageModel;

        #endregion

        #region -- Public methods --

        /// <summary>
        /// 初期化を行う。
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス。</param>
        /// <param name="model">アカウント詳細一覧ページモデル。</param>
        public override void Init(INavigationService navigationService, IAccountDetailsPageModel model)
        {
            base.Init(navigationService, model);
            // Holds null when the model is not the DRARINIX type; the web sign-in hook and the
            // re-entry handling below then stay inactive.
            _drarinixAccountDetailsPageModel = model as DrarinixAccountDetailsPageModel;
            if (_drarinixAccountDetailsPageModel != null)
            {
                // A C# event keeps a reference to its handler, so the model keeps this helper
                // reachable until Dispose removes the handler again.
                _drarinixAccountDetailsPageModel.WebAuthRequested += RequestSimpleWebAuth;
            }
        }

        /// <summary>
        /// ナビゲートされた時に呼ばれる。
        /// </summary>
        /// <param name="parameters">パラメータ。</param>
        /// <returns>ここで処理した場合True、それ以外の場合は基底クラスの結果を返す。</returns>
        public override bool DispatchOnNavigatedTo(NavigationParameters parameters)
        {
            // A New navigation (first arrival), or a model of another type, goes to the base
            // class. Any other mode, such as Back from SimpleWebAuthPage, is handled here.
            if (parameters.GetNavigationMode() != Prism.Navigation.NavigationMode.New && _drarinixAccountDetailsPageModel != null)
            {
                // The factory's scheduler was taken from the synchronization context current when
                // the helper was constructed, so the async lambda starts on that context. The
                // returned task is not awaited.
                _taskFactory.StartNew(async () =>
                {
                    var url = parameters.GetUrl();
                    await _drarinixAccountDetailsPageModel.ExecuteGetCombiUnetAsync(url);
                });
                // True reports the navigation as handled and skips the base logic, even though the
                // fetch above may still be running.
                return true;
            }
            return base.DispatchOnNavigatedTo(parameters);
        }

        /// <summary>
        /// アカウント設定画面を表示する。
        /// </summary>
        /// <param name="baseUrl">BaseUrl。</param>
        /// <param name="data">データ。</param>
        internal void RequestSimpleWebAuth(string baseUrl, string data)
        {
            var param = new NavigationParameters()
                .SetBaseUrl(baseUrl)
                .SetData(data);
            // The navigation is started without being awaited, so this event handler returns at
            // once.
            NavigationService.NavigateAsync(nameof(DRARINIX.Views.SimpleWebAuthPage), param);
        }

        /// <summary>
        /// リソースの解放時に呼ばれる。
        /// </summary>
        /// <param name="disposing">Disposeメソッドからの解放ならtrue。</param>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // This mirrors the conditional subscription in Init. Nothing is unsubscribed when
            // called from a finalizer path, where disposing is false.
            if (disposing && _drarinixAccountDetailsPageModel != null)
            {
                _drarinixAccountDetailsPageModel.WebAuthRequested -= RequestSimpleWebAuth;
            }
        }
        #endregion
    }
}
