/*
 * Fills an ISettingsContainer one value per chained call and finishes with Build. The setters take
 * plain non-nullable values, while the container exposes nullable ones.
 */
namespace BelriVo.Core.DataStore
{
    public interface ISettingsContainerBuilder
    {
        ISettingsContainerBuilder AgreedAnalyticsVersionCode(int value);
        ISettingsContainerBuilder AgreedAdIDVersionCode(int value);
        ISettingsContainerBuilder IsLoadExternalImage(bool value);
        ISettingsContainerBuilder AgreedEulaVersionCode(int value);
        ISettingsContainerBuilder IsShowedIntroduction(bool value);
        ISettingsContainerBuilder IsReceiveOnlyHeader(bool value);
        ISettingsContainerBuilder IsPermissionConfirmed(bool value);
        ISettingsContainerBuilder ReportJunkDistinationAddress(string value);
        ISettingsContainerBuilder IsShowAds(bool value);
        ISettingsContainerBuilder IsUseSignature(bool value);
        ISettingsContainerBuilder SignatureText(string value);
        /// <summary>
        /// This setter exists here even though ISettingsContainer exposes no CurrentInternalVersion
        /// property.
        /// </summary>
        ISettingsContainerBuilder CurrentInternalVersion(string value);
        /// <summary>
        /// Takes the enum, while the container exposes PollingSetting as int?; Enable maps to 1,
        /// Disable to 2 and Ignore to 0.
        /// </summary>
        ISettingsContainerBuilder PollingSetting(PollingSettingType value);
        ISettingsContainerBuilder PollingPeriod(int value);
        ISettingsContainer Build();
    }
}
