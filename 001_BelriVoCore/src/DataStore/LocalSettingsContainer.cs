/*
 * Converts the stored polling setting between a nullable int and PollingSettingType, and exposes a
 * data-layer settings record through the read-only ISettingsContainer interface. Each property of
 * LocalSettingsContainer reads straight from the wrapped record, so the values seen are whatever
 * that record holds at the time of the read. The conversions accept only the range 0 to 2 in both
 * directions and throw ArgumentException outside it.
 */
using System;
using BelriVo.Core.Data;
using BelriVo.Core.Utility;

namespace BelriVo.Core.DataStore
{
    public static class PollingSettingTypeUtil
    {
        /// <summary>
        /// A null stored value means the setting was never written and maps to Ignore; for example
        /// 1 casts to the matching enum member, while -1 or 3 throws.
        /// </summary>
        public static PollingSettingType ToPollingSettingType(this int? value)
        {
            if (value == null)
            {
                return PollingSettingType.Ignore;
            }

            if (value < 0 || 2 < value)
            {
                throw new ArgumentException();
            }

            return (PollingSettingType)value.Value;
        }

        /// <summary>
        /// An enum variable can hold any int, so the same 0 to 2 check runs here; for example
        /// (PollingSettingType)5 throws instead of being stored.
        /// </summary>
        public static int FromPollingSettingType(this PollingSettingType value)
        {
            var intValue = (int)value;
            if (intValue < 0 || 2 < intValue)
            {
                throw new ArgumentException();
            }

            return intValue;
        }
    }

    public class LocalSettingsContainer : ISettingsContainer
    {
        /// <summary>
        /// The record is held by reference, and ToSettingsContainer returns this same object, so
        /// later changes to it show through every property.
        /// </summary>
        readonly BelriVo.Core.Data.SettingsContainer _settingsContainer;

        public int? AgreedAnalyticsVersionCode => _settingsContainer.AgreedAnalyticsVersionCode;

        public int? AgreedAdIDVersionCode => _settingsContainer.AgreedAdIDVersionCode;

        public bool? IsLoadExternalImage => _settingsContainer.IsLoadExternalImage;

        public int? AgreedEulaVersionCode => _settingsContainer.AgreedEulaVersionCode;

        public bool? IsShowedIntroduction => _settingsContainer.IsShowedIntroduction;

        public bool? IsReceiveOnlyHeader => _settingsContainer.IsReceiveOnlyHeader;

        public bool? IsPermissionConfirmed => _settingsContainer.IsPermissionConfirmed;

        public string ReportJunkDistinationAddress => _settingsContainer.ReportJunkDistinationAddress;

        public bool? IsShowAds => _settingsContainer.IsShowAds;

        public bool? IsUseSignature => _settingsContainer.IsUseSignature;

        public string SignatureText => _settingsContainer.SignatureText;

        public string CurrentInternalVersion => _settingsContainer.CurrentInternalVersion;

        /// <summary>
        /// The raw stored int; callers turn it into the enum with ToPollingSettingType, which maps
        /// null to Ignore.
        /// </summary>
        public int? PollingSetting => _settingsContainer.PollingSetting;

        public int? PollingPeriod => _settingsContainer.PollingPeriod;

        public LocalSettingsContainer(BelriVo.Core.Data.SettingsContainer settingsContainer)
        {
            _settingsContainer = settingsContainer;
        }

        public BelriVo.Core.Data.SettingsContainer ToSettingsContainer()
        {
            return _settingsContainer;
        }
    }
}
