/*
 * Fluent builder for the settings record behind LocalSettingsContainer. The constructor creates
 * one empty SettingsContainer. Each method writes one field of it and returns the builder, so
 * calls can be chained in any order, and a repeated call to the same setter overwrites the earlier
 * value. Build wraps that record in a LocalSettingsContainer, which keeps the same reference
 * rather than a copy.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Utility;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Has no access modifier, so the class is internal; code outside the assembly reaches it only
    /// through ISettingsContainerBuilder.
    /// </summary>
    class SettingsContainerBuilder : ISettingsContainerBuilder
    {
        /// <summary>
        /// One record is shared by every setter and every Build call. A setter called after Build
        /// therefore also changes settings objects that were already built.
        /// </summary>
        BelriVo.Core.Data.SettingsContainer SettingsContainer { get; }

        public SettingsContainerBuilder()
        {
            SettingsContainer = new BelriVo.Core.Data.SettingsContainer();
        }

        public ISettingsContainerBuilder AgreedAnalyticsVersionCode(int value)
        {
            SettingsContainer.AgreedAnalyticsVersionCode = value;
            return this;
        }

        public ISettingsContainerBuilder AgreedAdIDVersionCode(int value)
        {
            SettingsContainer.AgreedAdIDVersionCode = value;
            return this;
        }

        public ISettingsContainerBuilder IsLoadExternalImage(bool value)
        {
            SettingsContainer.IsLoadExternalImage = value;
            return this;
        }

        public ISettingsContainerBuilder AgreedEulaVersionCode(int value)
        {
            SettingsContainer.AgreedEulaVersionCode = value;
            return this;
        }

        public ISettingsContainerBuilder IsShowedIntroduction(bool value)
        {
            SettingsContainer.IsShowedIntroduction = value;
            return this;
        }

        public ISettingsContainerBuilder IsReceiveOnlyHeader(bool value)
        {
            SettingsContainer.IsReceiveOnlyHeader = value;
            return this;
        }

        public ISettingsContainerBuilder IsPermissionConfirmed(bool value)
        {
            SettingsContainer.IsPermissionConfirmed = value;
            return this;
        }

        public ISettingsContainerBuilder ReportJunkDistinationAddress(string value)
        {
            SettingsContainer.ReportJunkDistinationAddress = value;
            return this;
        }

        public ISettingsContainerBuilder IsShowAds(bool value)
        {
            SettingsContainer.IsShowAds = value;
            return this;
        }

        public ISettingsContainerBuilder IsUseSignature(bool value)
        {
            SettingsContainer.IsUseSignature = value;
            return this;
        }

        public ISettingsContainerBuilder SignatureText(string value)
        {
            SettingsContainer.SignatureText = value;
            return this;
        }

        public ISettingsContainerBuilder CurrentInternalVersion(string value)
        {
            SettingsContainer.CurrentInternalVersion = value;
            return this;
        }

        /// <summary>
        /// This is the only validating setter. FromPollingSettingType throws ArgumentException for
        /// values outside 0 to 2 before the assignment, so the previous stored value stays in
        /// place.
        /// </summary>
        public ISettingsContainerBuilder PollingSetting(PollingSettingType value)
        {
            SettingsContainer.PollingSetting = value.FromPollingSettingType();
            return this;
        }

        public ISettingsContainerBuilder PollingPeriod(int value)
        {
            SettingsContainer.PollingPeriod = value;
            return this;
        }

        /// <summary>
        /// Returns a LocalSettingsContainer whose properties read the live record. Fields never set
        /// keep whatever the new record started with.
        /// </summary>
        public ISettingsContainer Build()
        {
            return new LocalSettingsContainer(SettingsContainer);
        }
    }
}
