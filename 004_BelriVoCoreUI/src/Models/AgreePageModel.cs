using Prism.Navigation;
using Reactive.Bindings;
using System;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 利用規約確認系のページモデル
    /// </summary>
    /// <remarks>プライバシーポリシー、snsプライバシーポリシー、利用規約(今後追加するかもしれない)で継承クラスを作成する想定</remarks>
    public abstract class AgreePageModel : IAgreePageModel
    {
        /// <summary>
        /// LogTag
        /// </summary>
        private const string LogTag = "AgreePageModel";

        /// <summary>
        /// 参照モードか
        /// </summary>
        public ReactiveProperty<bool> IsReadOnlyMode { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// 読了済みか
        /// </summary>
        public ReactiveProperty<bool> IsReadComplete { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// アセットのファイル名
        /// </summary>
        public ReactiveProperty<string> AssetsFileName { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// ページタイトル
        /// </summary>
        public ReactiveProperty<string> PageTitle { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// launchPurpose
        /// </summary>
        /// <remarks>StartupPurpose.Confirm, StartupPurpose.ReadOnly以外は考慮しない</remarks>
        public ReactiveProperty<StartupPurpose> LaunchPurpose { get; } = new ReactiveProperty<StartupPurpose>();

        /// <summary>
        /// 共通データストア
        /// </summary>
        protected internal CommonDataStore _commonDataStore { get; set; } = null;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgreePageModel()
        {
        }

        /// <summary>
        /// 画面に遷移された時に後から呼ばれる初期化。遷移後に呼ばれます。
        /// </summary>
        /// <param name="dataStore">データストア</param>
        /// <param name="param">パラメータ</param>
        /// <exception cref="ArgumentException">paramにStartupPurposeが指定されていない場合</exception>
        public virtual void Initialize(CommonDataStore dataStore, NavigationParameters param)
        {
            // A missing param and a param without a startup purpose both throw, before any state
            // is changed.
            var launchPurpose = param?.GetStartupPurpose();
            if (!launchPurpose.HasValue)
            {
                throw new ArgumentException();
            }

            // The data store is kept for subclasses, which later use it to persist consent.
            this._commonDataStore = dataStore;

            // GetStartupPurposeでチェックしているため、ここでは内容はチェックしない
            this.LaunchPurpose.Value = launchPurpose.Value;

            // 読了済みフラグを初期化する
            this.IsReadComplete.Value = false;

            // 起動目的に合わせた初期化を行う
            switch (this.LaunchPurpose.Value)
            {
                // The consent purposes are shown as Confirm is; any other purpose leaves the asset file
                // name and title unset.
                case StartupPurpose.Confirm:
                case StartupPurpose.ConsentAnalytics:
                case StartupPurpose.OptingAnalyzeInConfigPage:
                    InitializeToConfirm();
                    break;
                case StartupPurpose.ReadOnly:
                    InitializeToReadOnly();
                    break;
            }
        }

        /// <summary>
        /// 確認モードで起動された場合の初期化
        /// </summary>
        public abstract void InitializeToConfirm();

        /// <summary>
        /// 参照モードで起動された場合の初期化
        /// </summary>
        public abstract void InitializeToReadOnly();

        /// <summary>
        /// 読了済みが押された
        /// </summary>
        public void ReadComplete()
        {
            // Nothing ever clears this flag except Initialize, which resets it on each visit.
            this.IsReadComplete.Value = true;
        }

        /// <summary>
        /// 次ページに遷移を開始してよいか
        /// </summary>
        /// <returns>遷移を開始してよければはtrue</returns>
        public bool IsGoToNextPage()
        {
            // Only confirm mode moves on to the next page; read-only mode stays, whether or not
            // reading is complete.
            return this.LaunchPurpose.Value == StartupPurpose.Confirm;
        }
    }
}
