/*
 * Sets the analytics page title from resources for confirmation or read-only mode, and after the
 * base consent handling, asks the side menu service to allow emitting the ad ID when ad ID consent
 * is NotAgreed. Each override runs its base method first. The injected side menu service is used
 * only in AnalyticsAgreed.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using DRARINIX.Resources;
using DRARINIX.SideMenu;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;

namespace DRARINIX.Models
{
    /// <summary>
    /// KDDI用のアナリティクスPageModel
    /// </summary>
    public class DrarinixAnalyticsPageModel : AnalyticsPageModel
    {
        private ISideMenuService _sideMenuService;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sideMenuService"></param>
        public DrarinixAnalyticsPageModel(ISideMenuService sideMenuService)
        {
            _sideMenuService = sideMenuService;
        }

        /// <summary>
        /// 依存性初期化(確認時）
        /// </summary>
        public override void InitializeToConfirm()
        {
            base.InitializeToConfirm();
            // Set after the base call so this title is the one left in place.
            PageTitle.Value = DrarinixResources.AnalyticsPageTitle;
        }

        /// <summary>
        /// 依存性初期化(読み取り専用）
        /// </summary>
        public override void InitializeToReadOnly()
        {
            base.InitializeToReadOnly();
            PageTitle.Value = DrarinixResources.AnalyticsPageSettingTitle;
        }

        /// <summary>
        /// アナリティクスに同意した時の処理
        /// </summary>
        /// <returns></returns>
        public override async Task AnalyticsAgreed()
        {
            await base.AnalyticsAgreed();
            // The status is read only after base.AnalyticsAgreed has completed.
            var adIDConsentStatus = await new AgreementVersionCodeManager().GetAdIDConsentStatusAsync();
            // Any status other than NotAgreed skips the side menu call.
            if (adIDConsentStatus == AgreementVersionCodeManager.AdIDConsentStatus.NotAgreed)
            {
                await _sideMenuService.AllowEmittingAdId();
            }
        }
    }
}
