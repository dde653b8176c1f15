using Reactive.Bindings;
using BelriVo.Core.DataStore;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 利用許諾書画面ページモデルのインターフェース。
    /// </summary>
    public interface IAgreePageModel
    {
        /// <summary>
        /// 参照モードかどうか。
        /// </summary>
        ReactiveProperty<bool> IsReadOnlyMode { get; }

        /// <summary>
        /// 同意済みかどうか。
        /// </summary>
        ReactiveProperty<bool> IsReadComplete { get; }

        /// <summary>
        /// 利用許諾書リソースのファイル名。
        /// </summary>
        ReactiveProperty<string> AssetsFileName { get; }

        /// <summary>
        /// ページのタイトル。
        /// </summary>
        ReactiveProperty<string> PageTitle { get; }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <param name="dataStore">データストア。</param>
        /// <param name="param">ナビゲーションパラメータ。</param>
        void Initialize(CommonDataStore dataStore, NavigationParameters param);

        /// <summary>
        /// 同意したときの処理。
        /// </summary>
        void ReadComplete();
        /// <summary>
        /// The purpose this page was started for. Being a ReactiveProperty, each new value is
        /// pushed to bound views.
        /// </summary>
        ReactiveProperty<StartupPurpose> LaunchPurpose { get; }
        /// <summary>
        /// Tells whether to go on to the next page. This is a method rather than a property, so it
        /// must be asked again after any change.
        /// </summary>
        bool IsGoToNextPage();
    }
}
