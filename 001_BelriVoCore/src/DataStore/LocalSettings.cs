/*
 * Presents a data-layer settings record with defaults applied on read: missing flags become false
 * except IsLoadExternalImage, which becomes true; a missing EULA version becomes -1 and a missing
 * polling period 0; empty strings become null. Some nullable values, such as the analytics and ad
 * ID versions, keep null to mean unset. Two static properties, first launch and last launched
 * internal version, belong to no instance and can be set only within the assembly, so every
 * LocalSettings sees the same values.
 */
using System;
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 設定だよ。
    /// </summary>
    public class LocalSettings : ISettings
    {
        /// <summary>
        /// Readonly, so each instance reads one record for its lifetime.
        /// </summary>
        private readonly Data.SettingsData _settingsData;

        /// <summary>
        /// 初回起動かどうかだよ。
        /// </summary>
        public static bool? IsFirstLaunch
        {
            get;
            // Settable only inside the assembly; null means it has not been set yet.
            internal set;
        }

        /// <summary>
        /// 直近で起動したインターナルバージョンだよ。
        /// </summary>
        public static string LastLaunchedInternalVersion
        {
            get;
            // Static like IsFirstLaunch, so its value is shared by all instances rather than read
            // from the record.
            internal set;
        }

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="data">設定情報を持つオブジェクトだよ。</param>
        public LocalSettings(Data.SettingsData data)
        {
            // No null check; a null record throws on the first property read.
            _settingsData = data;
        }

        /// <summary>
        /// イントロダクションを表示したかだよ。
        /// </summary>
        public bool? IsShowedIntroduction
        {
            get
            {
                // Both branches return the stored value, so null passes through as unset.
                return _settingsData.IsShowedIntroduction == null ? null : _settingsData.IsShowedIntroduction;
            }
        }

        /// <summary>
        /// 合意したEULAバージョンコードだよ。
        /// </summary>
        public int AgreedEulaVersionCode
        {
            get
            {
                // Null reads as -1, a value separate from any stored code; for example null gives
                // -1 and a stored 3 gives 3.
                return _settingsData.AgreedEulaVersionCode == null ? -1 : (int)_settingsData.AgreedEulaVersionCode;
            }
        }

        /// <summary>
        /// 合意した解析用バージョンコードだよ。
        /// </summary>
        public int? AgreedAnalyticsVersionCode
        {
            get
            {
                // Null passes through, so callers can tell an unset version from a stored one.
                return _settingsData.AgreedAnalyticsVersionCode == null ? null : _settingsData.AgreedAnalyticsVersionCode;
            }
        }

        /// <summary>
        /// 合意した広告IDバージョンコードだよ。
        /// </summary>
        public int? AgreedAdIDVersionCode
        {
            get
            {
                // Same as the analytics version: null stays null.
                return _settingsData.AgreedAdIDVersionCode == null ? null : _settingsData.AgreedAdIDVersionCode;
            }
        }

        /// <summary>
        /// 外部リソースを表示するかだよ。
        /// </summary>
        public bool IsLoadExternalImage
        {
            get
            {
                // Defaults to true: external images load unless the record explicitly holds false.
                return _settingsData.IsLoadExternalImage == null ? true : (bool)_settingsData.IsLoadExternalImage;
            }
        }

        /// <summary>
        /// ヘッダーのみを受信するだよ。
        /// </summary>
        public bool IsReceiveOnlyHeader
        {
            get
            {
                // Non-nullable in the record, so no default is applied here.
                return _settingsData.IsReceiveOnlyHeader;
            }
        }

        /// <summary>
        /// 権限が許可されているかだよ。
        /// </summary>
        public bool IsPermissionConfirmed
        {
            get
            {
                // Unset reads as false, so permissions count as confirmed only when the record
                // holds true.
                return _settingsData.IsPermissionConfirmed == null ? false : (bool)_settingsData.IsPermissionConfirmed;
            }
        }

        /// <summary>
        /// 迷惑メール報告先だよ。
        /// </summary>
        public string ReportJunkDistinationAddress
        {
            get
            {
                // Both null and "" read as null, so callers need only a null check.
                return String.IsNullOrEmpty(_settingsData.ReportJunkDistinationAddress) ? null : _settingsData.ReportJunkDistinationAddress;
            }
        }

        /// <summary>
        /// 広告を表示するかだよ。
        /// </summary>
        public bool IsShowAds
        {
            get
            {
                // Unset reads as false, so ads show only when the record holds true.
                return _settingsData.IsShowAds == null ? false : (bool)_settingsData.IsShowAds;
            }
        }

        /// <summary>
        /// 署名を含めるだよ。
        /// </summary>
        public bool IsUseSignature
        {
            get
            {
                // Unset reads as false; SignatureText can still hold text while this is off.
                return _settingsData.IsUseSignature == null ? false : (bool)_settingsData.IsUseSignature;
            }
        }

        /// <summary>
        /// 署名だよ。
        /// </summary>
        public string SignatureText
        {
            get
            {
                // Same rule as the report address: an empty signature reads as null.
                return String.IsNullOrEmpty(_settingsData.SignatureText) ? null : _settingsData.SignatureText;
            }
        }

        /// <summary>
        /// 現在のインターナルバージョンだよ。
        /// </summary>
        public string CurrentInternalVersion
        {
            get
            {
                // Empty or missing reads as null, matching the other string settings.
                return String.IsNullOrEmpty(_settingsData.CurrentInternalVersion) ?
                    null :
                    _settingsData.CurrentInternalVersion;
            }
        }

        /// <summary>
        /// ポーリング設定種別だよ。
        /// </summary>
        public PollingSettingType PollingSetting
        {
            get
            {
                // The stored value is converted on each read; what a missing or unknown value maps
                // to is decided by PollingSettingTypeUtil.
                return PollingSettingTypeUtil.ToPollingSettingType(_settingsData.PollingSetting);
            }
        }

        /// <summary>
        /// ポーリングインターバルの実装だ。
        /// </summary>
        public int PollingPeriod
        {
            get
            {
                // An unset period reads as 0.
                return _settingsData.PollingPeriod == null ? 0 : (int)_settingsData.PollingPeriod;
            }
        }

        /// <summary>
        /// 設定情報を持つオブジェクトを返すよだよ。
        /// </summary>
        /// <returns>設定情報を持つオブジェクトだよ。</returns>
        public Data.SettingsData ToSettingsData()
        {
            // Returns the raw record with no defaults applied, so AgreedEulaVersionCode may be
            // null there while the property reads -1.
            return _settingsData;
        }
    }
}
