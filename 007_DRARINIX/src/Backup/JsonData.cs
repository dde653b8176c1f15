using System.Collections.Generic;

using Newtonsoft.Json;

namespace DRARINIX.Backup
{
    /// <summary>
    /// このクラスはJSONファイルをデシリアライズする時に使用するクラス
    /// </summary>
    public class JsonData
    {
        /// <summary>
        /// settingのデータを保持するプロパティ
        /// </summary>
        [JsonProperty("setting")]
        public SettingsData Setting { get; set; }
        /// <summary>
        /// filter_settings の データを保持するプロパティ
        /// </summary>
        [JsonProperty("filter_settings")]
        public IList<FilterSettingsData> FilterSettings { get; set; }

        /// <summary>
        /// folders の データを保持するプロパティ
        /// </summary>
        [JsonProperty("folders")]
        public IList<FolderSettingsData> FolderSettings { get; set; }

        /// <summary>
        /// accounts の データを保持するプロパティ
        /// </summary>
        [JsonProperty("accounts")]
        public AccountSettingsData AccountSettings { get; set; }
    }

    /// <summary>
    /// このクラスはsettingフィールドのデータを格納するクラス
    /// </summary>
    public class SettingsData
    {
        /// <summary>
        /// Null means the backup did not include this setting, so the current value should be kept.
        /// </summary>
        public bool? IsLoadExternalImage { get; set; } = null;

        public int? RemovePeriodDays { get; set; } = null;
    }

    /// <summary>
    /// このクラスはjsonデータの”filter_settings”フィールドのデータを格納するクラス
    /// </summary>
    public class FilterSettingsData
    {
        /// <summary>
        /// フィルタ名
        /// </summary>
        [JsonProperty("filter_name")]
        public string FilterName { get; set; }

        /// <summary>
        /// 削除可否
        /// </summary>
        [JsonProperty("filter_editabble")]
        public bool? Editable { get; set; } = null;

        /// <summary>
        /// AND/OR条件
        /// </summary>
        [JsonProperty("filter_operate_conditions")]
        public OperateData OperateCondition { get; set; }
    }

    /// <summary>
    /// このクラスはjsonデータの”filter_operate_conditions”フィールドのデータを格納するクラス
    /// </summary>
    public class OperateData
    {
        /// <summary>
        /// AND/ORの区別
        /// </summary>
        [JsonProperty("filter_operate_type")]
        public int? OperateType { get; set; } = null;

        /// <summary>
        /// 入力条件
        /// </summary>
        [JsonProperty("filter_field_conditions")]
        public IList<FieldData> FieldConditions { get; set; }

        /// <summary>
        /// filter_operate_conditions
        /// </summary>
        [JsonProperty("filter_operate_conditions")]
        public IList<OperateData> OperateConditions { get; set; }
    }

    /// <summary>
    /// このクラスはJsonデータの”filter_field_conditions”フィールドのデータを格納するクラス
    /// </summary>
    public class FieldData
    {
        /// <summary>
        /// 項目
        /// </summary>
        [JsonProperty("filter_field_type")]
        public int? FieldType { get; set; } = null;

        /// <summary>
        /// 一致条件
        /// </summary>
        [JsonProperty("filter_field_value_type")]
        public int? FieldValueType { get; set; } = null;

        /// <summary>
        /// filter_field_bool_value
        /// </summary>
        [JsonProperty("filter_field_bool_value")]
        public bool? FieldBoolValue { get; set; } = null;

        /// <summary>
        /// キーワード欄に入力されている情報
        /// </summary>
        [JsonProperty("filter_field_string_value")]
        public string FieldStringValue { get; set; }
    }

    /// <summary>
    /// このクラスは json の folders のデータを保持するクラス
    /// </summary>
    public class FolderSettingsData
    {
        /// <summary>
        /// 「フォルダ名」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_name")]
        public string FolderName { get; set; }
        /// <summary>
        /// 「フォルダ種別」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_type")]
        public int? FolderType { get; set; } = null;

        /// <summary>
        /// 「ターゲット」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_distributions")]
        public IList<FolderDistributionData> FolderDistributions { get; set; }

        /// <summary>
        /// 「フォルダロック」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_lock")]
        public bool FolderLock { get; set; }

        /// <summary>
        /// 「アイコン」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_icon_name")]
        public string FolderIconName { get; set; }

        /// <summary>
        /// 「決定`アイコン」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_background_icon_name")]
        public string FolderBackgroundIconName { get; set; }

        /// <summary>
        /// 「決定`アイコン」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_icon_setting")]
        public bool FolderIconSetting { get; set; }

        /// <summary>
        /// 「フォルダ表示」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("folder_mode")]
        public int FolderMode { get; set; }
    }

    /// <summary>
    /// このクラスは json の folder_distributions のデータを保持するクラス
    /// </summary>
    public class FolderDistributionData
    {
        /// <summary>
        /// 「種別」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("distribution_type")]
        public int? DistributionType { get; set; } = null;

        /// <summary>
        /// 「ルール」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("distribution_rule")]
        public string DistributionRule { get; set; }
    }

    /// <summary>
    /// このクラスは json の accounts のデータを保持するクラス
    /// </summary>
    public class AccountSettingsData
    {
        /// <summary>
        /// 「電話番号」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("master_account_phone_no")]
        public string TelNo { get; set; }

        /// <summary>
        /// 「アカウント名」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("master_account_name")]
        public string AccountName { get; set; }

        /// <summary>
        /// 「アカウント名表示」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("master_account_name_str")]
        public string AccountNameStr { get; set; }

        /// <summary>
        /// 「合体アカウント」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("combined_accounts")]
        public IList<CombinedAccountsSettingsData> CombinedAccounts { get; set; }
    }

    /// <summary>
    /// このクラスは json の combined_accounts のデータを保持するクラス
    /// </summary>
    public class CombinedAccountsSettingsData
    {
        /// <summary>
        /// 「対象電話番号」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("combined_account_phone_no")]
        public string TelNo { get; set; }

        /// <summary>
        /// 「表示アカウント名」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("combined_account_name")]
        public string AccountName { get; set; }

        /// <summary>
        /// 「アカウント名表示」のデータを保持するプロパティ
        /// </summary>
        [JsonProperty("combined_account_name_str")]
        public string AccountNameStr { get; set; }
    }
}
