/*
 * Reads agreement version codes embedded as HTML comments in the EULA, analytics and ad-ID
 * documents, and compares them with the codes the user agreed to, as held in the settings data
 * store, to classify consent. Every constructor chains down to the one taking a loader and a data
 * store, which stores the data store and then calls Initialize, so the three version properties
 * are parsed once, at construction. IsAgreedEula gets the settings synchronously through
 * TaskUtil.GetResult, while the two status methods await them. NotifyAnalyticsOptedInStatus
 * reduces the analytics status to a boolean for the resolved analytics service.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Utility
{
    /// <summary>
    /// 同意したバージョンの取得
    /// </summary>
    public class AgreementVersionCodeManager
    {
        /// <summary>
        /// Analytics同意状態
        /// </summary>
        public enum AnalyticsConsentStatus
        {
            AGREED = 0,         //! 最新のバージョンに同意している
            AGREED_OLD_VERSION, //! 旧バージョンに同意している(アップデートの可能性あり)
            DISAGREE,           //! 不同意
            UNVERIFIED,         //! 未確認
            /// <summary>
            /// These aliases share values with the members above, so NoConsent equals AGREED, Show
            /// equals AGREED_OLD_VERSION and ShowOnlyNewUser equals UNVERIFIED; a switch cannot use
            /// both an alias and its target as case labels.
            /// </summary>
            NoConsent = AGREED,
            Show = AGREED_OLD_VERSION,
            ShowOnlyNewUser = UNVERIFIED,
        }

        /// <summary>
        /// AdID同意状態
        /// </summary>
        public enum AdIDConsentStatus
        {
            AGREED = 0,         //! 最新のバージョンに同意している
            AGREED_OLD_VERSION, //! 旧バージョンに同意している(アップデートの可能性あり)
            DISAGREE,           //! 不同意
            UNVERIFIED,         //! 未確認
            /// <summary>
            /// NotAgreed has the same value as DISAGREE and compares equal to it.
            /// </summary>
            NotAgreed = DISAGREE,
        }

        /// Analytics同意を不同意とするバージョン
        public const int DISAGREE_ANALYTICS = -1;
        /// AdID同意を不同意とするバージョン
        public const int DISAGREE_ADID = -1;

        /// <summary>
        /// EULA同意時のバージョンコード
        /// </summary>
        public int EulaVersionCode { get; internal set; } = -1;

        /// <summary>
        /// Analytics の同意バージョンコード
        /// </summary>
        public int? AnalyticsVersionCode { get; internal set; }

        /// <summary>
        /// AdID の同意バージョンコード
        /// </summary>
        public int? AdIDVersionCode { get; internal set; }

        /// <summary>
        /// Supplies the stored settings for every consent check, and is assigned before Initialize
        /// runs.
        /// </summary>
        internal CommonDataStore _commonDataStore;

#region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgreementVersionCodeManager() : this(new CommonDataStore())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AgreementVersionCodeManager(CommonDataStore dataStore)
            : this(DependencyManager.Instance.Container.Resolve<IFileLoader>(), dataStore)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal AgreementVersionCodeManager(IFileLoader loader, IDataStoreFactory factory)
            : this(loader, new CommonDataStore(factory))
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal AgreementVersionCodeManager(IFileLoader loader, CommonDataStore commonDataStore)
        {
            _commonDataStore = commonDataStore;
            // The loader is used only here and is not kept, so later changes to the documents are
            // not seen by this instance.
            Initialize(loader);
        }

        internal void Initialize(IFileLoader loader)
        {
            // GetVersionCodeFromHtml returns a plain int, so after this step each nullable
            // property holds a value, with -1 when a document is empty or its marker is missing or
            // unparsable.
            EulaVersionCode = GetVersionCodeFromHtml(loader.LoadEulaHtml());
            AnalyticsVersionCode = GetVersionCodeFromHtml(loader.LoadAnalyticsHtml());
            AdIDVersionCode = GetVersionCodeFromHtml(loader.LoadAdIDHtml());
        }

#endregion

#region public メソッド

        /// <summary>
        /// EULA に同意しているかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsAgreedEula()
        {
            var setting = TaskUtil.GetResult(()=> {return _commonDataStore.GetSettingsDataAsync();});
            // A negative document code counts as not agreed, even if the stored code is also -1.
            // Only an exact match passes: with document version 3, stored codes of 2 and 4 both
            // give false.
            return setting != null && 0 <= this.EulaVersionCode && setting.AgreedEulaVersionCode == this.EulaVersionCode;
        }

        /// <summary>
        /// Analyticsの同意状態を取得する
        /// </summary>
        /// <returns></returns>
        public virtual async Task<AnalyticsConsentStatus> GetAnalyticsConsentStatusAsync()
        {
            ISettings setting = await _commonDataStore.GetSettingsDataAsync();
            // The -1 disagree check must come before the older-version comparison, or -1 < current
            // would be read as agreement to an old version. With document version 5, a stored 3
            // gives AGREED_OLD_VERSION and a stored 5 or 7 gives AGREED. When the document code is
            // -1, any other stored code gives AGREED.
            if (setting == null || setting.AgreedAnalyticsVersionCode == null)
            {
                // 未確認
                return AnalyticsConsentStatus.UNVERIFIED;
            }
            else if (AgreementVersionCodeManager.DISAGREE_ANALYTICS == setting.AgreedAnalyticsVersionCode)
            {
                // 不同意
                return AnalyticsConsentStatus.DISAGREE;
            }
            else if (AnalyticsVersionCode != null && 0 <= AnalyticsVersionCode
                     && setting.AgreedAnalyticsVersionCode < AnalyticsVersionCode)
            {
                // 旧バージョンに同意している
                return AnalyticsConsentStatus.AGREED_OLD_VERSION;
            }
            else
            {
                // 最新に同意している
                return AnalyticsConsentStatus.AGREED;
            }
        }

        /// <summary>
        /// AdIDの同意状態を取得する
        /// </summary>
        /// <returns></returns>
        public async Task<AdIDConsentStatus> GetAdIDConsentStatusAsync()
        {
            ISettings setting = await _commonDataStore.GetSettingsDataAsync();
            // Follows the same order and rules as the analytics check, using the ad-ID codes and
            // DISAGREE_ADID.
            if (setting == null || setting.AgreedAdIDVersionCode == null)
            {
                // 未確認
                return AdIDConsentStatus.UNVERIFIED;
            }
            else if (AgreementVersionCodeManager.DISAGREE_ADID == setting.AgreedAdIDVersionCode)
            {
                // 不同意
                return AdIDConsentStatus.DISAGREE;
            }
            else if (AdIDVersionCode != null && 0 <= AdIDVersionCode
                     && setting.AgreedAdIDVersionCode < AdIDVersionCode)
            {
                // 旧バージョンに同意している
                return AdIDConsentStatus.AGREED_OLD_VERSION;
            }
            else
            {
                // 最新に同意している
                return AdIDConsentStatus.AGREED;
            }
        }

        /// <summary>
        /// 解析機能の同意状態を、アプリケーションへ適用する
        /// </summary>
        /// <returns></returns>
        public virtual async Task NotifyAnalyticsOptedInStatus()
        {
            AnalyticsConsentStatus status = await GetAnalyticsConsentStatusAsync();
            // Only AGREED opts in; an old-version agreement, a disagreement or an unverified state
            // all opt out.
            bool isAgreed = status == AnalyticsConsentStatus.AGREED;
            // The service is resolved from the container on each call.
            IAnalyticsService analytics = DependencyManager.Instance.Container.Resolve<IAnalyticsService>();
            analytics.SetOptedIn(isAgreed);
        }

        #endregion

#region プライベートメソッド

        /// <summary>
        /// HTML からのバージョンコード解析
        /// </summary>
        /// <returns></returns>
        internal static int GetVersionCodeFromHtml(string html)
        {
            if (html == null || html == "")
            {
                // Returns the same -1 that the DISAGREE constants use.
                return -1;
            }

            // The lazy group with the trimming \s* captures the text between "version:" and "-->".
            // For example, "<!-- version: 12 -->" yields "12". Only the first match in the
            // document is used.
            string pattern = @"<!--\s*version:\s*(?<version>.*?)\s*-->";
            // When nothing matches, the group Value is an empty string, and int.Parse then throws
            // FormatException.
            string strVersion = Regex.Match(html, pattern).Groups["version"].Value;
            try
            {
                return int.Parse(strVersion);
            }
            catch(FormatException)
            {
                // Text such as "1.2" or "abc" also ends here as -1.
                return -1;
            }
        }

        #endregion
    }
}
