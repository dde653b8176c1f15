/*
 * Read-only view of stored app settings, with ToSettingsData to convert it. The analytics and
 * ad-ID agreement codes and IsShowedIntroduction are nullable, so null there is distinct from zero
 * or false. PollingSetting is typed as PollingSettingType.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 設定項目
    /// </summary>
    public interface ISettings
    {
        bool IsLoadExternalImage { get; }
        int? AgreedAnalyticsVersionCode { get; }
        int? AgreedAdIDVersionCode { get; }
        int AgreedEulaVersionCode { get; }
        bool? IsShowedIntroduction { get; }
        bool IsReceiveOnlyHeader { get; }
        bool IsPermissionConfirmed { get; }
        string ReportJunkDistinationAddress { get; }
        bool IsShowAds { get; }
        bool IsUseSignature { get; }
        string SignatureText { get; }
        string CurrentInternalVersion { get; }
        PollingSettingType PollingSetting { get; }
        int PollingPeriod { get; }

        SettingsData ToSettingsData();
    }
}
