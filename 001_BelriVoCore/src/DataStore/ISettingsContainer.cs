/*
 * Settings update container in which every value is nullable or a string, so each can be left
 * unset. PollingSetting is an int? rather than PollingSettingType, and there is no
 * CurrentInternalVersion.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public interface ISettingsContainer
    {
        int? AgreedAnalyticsVersionCode { get; }
        int? AgreedAdIDVersionCode { get; }
        bool? IsLoadExternalImage { get; }
        int? AgreedEulaVersionCode { get; }
        bool? IsShowedIntroduction { get; }
        bool? IsReceiveOnlyHeader { get; }
        bool? IsPermissionConfirmed { get; }
        string ReportJunkDistinationAddress { get; }
        bool? IsShowAds { get; }
        bool? IsUseSignature { get; }
        string SignatureText { get; }
        int? PollingSetting { get; }
        int? PollingPeriod { get; }

        SettingsContainer ToSettingsContainer();
    }
}
