/*
 * Model for the analytics-consent page: the base Initialize picks which HTML asset and title to
 * show, and the two handlers record the user's agreement or refusal as version codes in the common
 * settings, then publish the new opt-in state. AnalyticsAgreed and AnalyticsDisagreed read
 * _commonDataStore, so Initialize must have run first.
 */
using Prism.Navigation;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 解析情報送信規約ページのモデル
    /// </summary>
    public class AnalyticsPageModel : AgreePageModel, IAnalyticsPageModel
    {
        /// <summary>
        /// LogTag
        /// </summary>
        private const string LogTag = "AnalyticsPageModel";

        /// <summary>
        /// アセットのファイル名
        /// </summary>
        public static readonly string ANALYTICS_FILE_NAME = "analytics.html";

        /// <summary>
        /// Read-only launches show this settings asset; confirm-style launches show
        /// ANALYTICS_FILE_NAME, with the same page title either way.
        /// </summary>
        public static readonly string ANALYTICS_SETTING_FILE_NAME = "analytics_setting.html";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnalyticsPageModel()
        {
        }

        /// <summary>
        /// 確認モードで起動された場合の初期化
        /// </summary>
        public override void InitializeToConfirm()
        {
            this.AssetsFileName.Value = ANALYTICS_FILE_NAME;
            this.PageTitle.Value = AppResources.AnalyticsPageTitle;
        }

        /// <summary>
        /// 参照モードで起動された場合の初期化
        /// </summary>
        public override void InitializeToReadOnly()
        {
            this.AssetsFileName.Value = ANALYTICS_SETTING_FILE_NAME;
            this.PageTitle.Value = AppResources.AnalyticsPageTitle;
        }

        /// <summary>
        /// 解析情報送信に関する規約に同意済みの時の処理
        /// </summary>
        public virtual async Task AnalyticsAgreed()
        {
            // Agreeing stores the current analytics and ad-ID version codes supplied by the
            // version manager.
            var versionManager = new AgreementVersionCodeManager(this._commonDataStore);

            await this.UpdateAnalyticsAgreedVersionCodeAsync(
                analyticsVersionCode: versionManager.AnalyticsVersionCode,
                adIDVersionCode: versionManager.AdIDVersionCode);

            await versionManager.NotifyAnalyticsOptedInStatus();
        }

        /// <summary>
        /// 解析情報送信に関する規約に非同意済みの時の処理
        /// </summary>
        public async Task AnalyticsDisagreed()
        {
            var versionManager = new AgreementVersionCodeManager(this._commonDataStore);

            // Refusal is stored as -1 for both codes; the notification follows only after the
            // settings update has been awaited.
            await this.UpdateAnalyticsAgreedVersionCodeAsync(analyticsVersionCode: -1, adIDVersionCode: -1);
            await versionManager.NotifyAnalyticsOptedInStatus();
        }

        /// <summary>
        /// 解析情報送信に関する規約に同意[非同意]を永続化する
        /// </summary>
        /// <param name="analyticsVersionCode">解析情報送信規約バージョン</param>
        /// <param name="adIDVersionCode">広告ID利用規約バージョン</param>
        private async Task UpdateAnalyticsAgreedVersionCodeAsync(int? analyticsVersionCode, int? adIDVersionCode)
        {
            var builder = this._commonDataStore.GetSettingContainerBuilder();

            // A null code skips its setter, so only the codes supplied are set on the builder
            // before one combined settings update.
            if (adIDVersionCode != null)
            {
                builder.AgreedAdIDVersionCode((int)adIDVersionCode);
            }

            if (analyticsVersionCode != null)
            {
                builder.AgreedAnalyticsVersionCode((int)analyticsVersionCode);
            }

            await this._commonDataStore.UpdateSettingsDataAsync(builder.Build());
        }
    }
}
