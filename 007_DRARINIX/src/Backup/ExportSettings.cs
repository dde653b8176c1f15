/*
 * Builds an indented JSON backup of user settings from the data store and the account manager.
 * ExportAsync gathers four sections into a JsonData object: general settings, editable filters,
 * the primary account's distribution folders, and account phone numbers. Each section comes from
 * its own helper. Helpers return null for empty or unavailable sections, and SerializeObject drops
 * null members, so those sections are left out of the output. CalcExportSizeAsync runs the full
 * export to measure it, unless the static RunningMode forces a fixed result.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core;
using DRARINIX.Common.Account;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using Newtonsoft.Json;
using BelriVo.Core.Common.DataStore;

namespace DRARINIX.Backup
{
    public class ExportSettings
    {
        private static string TAG = "ExportSettings";

        /// <summary>
        /// Selects how CalcExportSizeAsync answers: ERROR_MODE and ZERO_MODE return fixed sizes
        /// without touching the data store, while NORMAL_MODE measures a real export.
        /// </summary>
        public enum Mode
        {
            ERROR_MODE, NORMAL_MODE, ZERO_MODE
        }

        /// <summary>Gets or sets running mode of ExportSettings.</summary>
        public static Mode RunningMode { get; set; } = Mode.NORMAL_MODE;

        private CommonDataStore _dataStore { get; }
        private AccountManager _accountManager { get; }

        /// <summary>
        /// The public constructor creates its own store and account manager; the internal overloads
        /// let callers supply them instead.
        /// </summary>
        public ExportSettings() : this(new CommonDataStore(), new AccountManager()) { }

        internal ExportSettings(CommonDataStore dataStore) : this(dataStore, new AccountManager()) { }

        internal ExportSettings(CommonDataStore dataStore, AccountManager accountManager)
        {
            _dataStore = dataStore;
            _accountManager = accountManager;
        }

        // バージョン情報、クラウド連携ログイン情報は除外
        public async Task<string> ExportAsync()
        {

            // Only editable filters are exported. This list is fetched here and passed in, unlike
            // the other sections, which fetch their own data.
            var filters = (await _dataStore.GetFilterListAsync()).Where(arg => arg.Editable).ToList();

            // The sections are awaited one after another in the order written, and each of the
            // settings, folder and account helpers looks up the primary account again.
            var jsonData = new JsonData
            {
                Setting = await ExportSettingsDataAsync(),
                FilterSettings = ExportFilterSettingsData(filters),
                FolderSettings = await ExportFolderSettingsDataAsync(),
                AccountSettings = await ExportAccountSettingsDataAsync()
            };
            return SerializeObject(jsonData);
        }

        /// <summary>
        /// NullValueHandling.Ignore omits every null property, which is how the helpers' null
        /// returns make a section disappear instead of appearing as null.
        /// </summary>
        internal static string SerializeObject(object jsonData)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            return JsonConvert.SerializeObject(jsonData, Formatting.Indented, settings);
        }

        /// <summary>
        /// The size is the character count of the JSON string, not a byte count. Because
        /// RunningMode is static, setting it affects every instance.
        /// </summary>
        public async Task<double> CalcExportSizeAsync()
        {
            switch (RunningMode)
            {
                case Mode.ERROR_MODE:
                    // long.MaxValue is converted to double, giving about 9.22e18.
                    return long.MaxValue;
                case Mode.ZERO_MODE:
                    return 0;
                default:
                    return (await ExportAsync()).Length;
            }
        }

        /// <summary>
        /// Only two values are exported: the external image flag from stored settings and
        /// RemovePeriodDays from the primary account. With no primary account, RemovePeriodDays
        /// stays null and is left out of the JSON.
        /// </summary>
        internal async Task<SettingsData> ExportSettingsDataAsync()
        {
            var settings = await _dataStore.GetSettingsDataAsync();

            var isLoadExternalImage = settings.IsLoadExternalImage;
            var removePeriodDays = (await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager))?.RemovePeriodDays;

            return new SettingsData
            {
                IsLoadExternalImage = isLoadExternalImage,
                RemovePeriodDays = removePeriodDays
            };
        }

        internal IList<FilterSettingsData> ExportFilterSettingsData(IList<IFilter> filters)
        {
            // An empty list becomes null, so the FilterSettings key is omitted instead of written
            // as an empty array.
            if (filters.Any() is false)
            {
                return (null);
            }
            return filters.Select(arg => new FilterSettingsData
            {
                FilterName = arg.FilterName,
                Editable = arg.Editable,
                OperateCondition = ConvertToOperateSettingsData(arg.OperateCondition.ToOperateConditionData())
            }).ToList();
        }

        /// <summary>
        /// Converts one condition node and, by calling itself on each child in
        /// OperateConditionList, the whole tree beneath it. Empty field or child lists become null,
        /// so leaf nodes serialize without those keys. For example, a node with two field
        /// conditions and no children yields FieldConditions with two entries and no
        /// OperateConditions key.
        /// </summary>
        internal OperateData ConvertToOperateSettingsData(OperateConditionData operateConditionData)
        {
            var fieldConditions = operateConditionData.FieldConditionList.Select(arg => new FieldData
            {
                FieldType = arg.FieldType,
                FieldValueType = arg.FieldValueType,
                FieldBoolValue = arg.boolValue,
                FieldStringValue = arg.stringValue
            }).ToList();

            if (!fieldConditions.Any())
            {
                fieldConditions = null;
            }

            var operateConditions = operateConditionData.OperateConditionList.Select(arg => ConvertToOperateSettingsData(arg)).ToList();

            if (!operateConditions.Any())
            {
                operateConditions = null;
            }

            return new OperateData
            {
                OperateType = operateConditionData.OperateType,
                FieldConditions = fieldConditions,
                OperateConditions = operateConditions
            };
        }

        internal async Task<AccountSettingsData> ExportAccountSettingsDataAsync()
        {
            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            var deviceInfo = await _dataStore.GetDeviceInformationAsync();


            if (primaryAccount is null || string.IsNullOrEmpty(deviceInfo?.Line1Number))
            {
                return null;
            }

            // Every account except the primary one, matched by AccountId.
            List<IAccount> combinedAccounts = ((await _accountManager.GetAllAccountAsync()).Where(arg => arg.AccountId != primaryAccount.AccountId)).ToList();

            // Accounts without a TelNo are dropped. If none remain, CombinedAccounts is an empty
            // list, which still serializes as an empty array because only null is ignored.
            return new AccountSettingsData
            {
                TelNo = deviceInfo.Line1Number,
                AccountName = "no_fix",
                AccountNameStr = "",
                CombinedAccounts = combinedAccounts.Where(arg => !string.IsNullOrEmpty(arg.TelNo)).Select(arg => ConvertToCombinedAccountsSettingsData(arg)).ToList()
            };
        }

        internal CombinedAccountsSettingsData ConvertToCombinedAccountsSettingsData(IAccount account)
        {
            return new CombinedAccountsSettingsData
            {
                TelNo = account.TelNo,
                AccountName = "no_fix",
                AccountNameStr = ""
            };
        }

        /// <summary>
        /// Exports only the DISTRIBUTION folders of the primary account, returning null when there
        /// is no primary account or no such folder.
        /// </summary>
        internal async Task<IList<FolderSettingsData>> ExportFolderSettingsDataAsync()
        {
            var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);

            if (primaryAccount == null)
            {
                return null;
            }

            var folders = await _dataStore.GetFolderListAsync(primaryAccount);
            var distFolders = folders.Where(f => f.FolderType == FolderType.DISTRIBUTION).ToList();

            if (distFolders.Any() is false)
            {
                return (null);
            }
            // Distributions for all chosen folders are loaded in one call and then matched per
            // folder by FolderId. A folder with no match gets a null distribution and so no
            // FolderDistributions.
            var distributions = await _dataStore.GetDistributionListAsync(distFolders.Select(f => f.FolderId));

            return distFolders.Select(f => ToFolderSettingsData(f, distributions.FirstOrDefault(d => d.FolderId == f.FolderId))).ToList();
        }

        /// <summary>
        /// Only the folder name and distribution rules come from the source data; every other
        /// property is a fixed value.
        /// </summary>
        private FolderSettingsData ToFolderSettingsData(IFolder folder, IDistribution distribution)
        {
            return new FolderSettingsData
            {
                FolderName = folder.FolderName,
                FolderType = 4,
                FolderDistributions = ExportFolderDistributionData(distribution),
                FolderLock = false,
                FolderIconName = "drarinix_common_icon_folder",
                FolderBackgroundIconName = "common_iconback_gray",
                FolderMode = 0,
                FolderIconSetting = false
            };
        }

        private IList<FolderDistributionData> ExportFolderDistributionData(IDistribution distribution)
        {
            if (distribution is null || !distribution.FieldConditionList.Any())
            {
                return (null);
            }
            // Keeps conditions that have a FieldType, a non-empty string, and one of the three
            // distribution types, so ToBackupSettingsConstant never reaches its default branch
            // from here. The result can be an empty list when every condition is filtered out.
            return distribution.FieldConditionList.Where(d => d.FieldType.HasValue && !string.IsNullOrEmpty(d.stringValue)).Where(d => IsDistributionFieldType(FieldTypeUtil.ToFieldType(d.FieldType.Value))).Select(d => new FolderDistributionData
            {
                DistributionType = ToBackupSettingsConstant(FieldTypeUtil.ToFieldType(d.FieldType.Value)),
                DistributionRule = d.stringValue
            }).ToList();
        }

        internal static bool IsDistributionFieldType(FieldType type)
        {
            return type == FieldType.RAW_SMS_NOTIFICATION_SERVICE || type == FieldType.RAW_SMS_PHONE_NUMBER || type == FieldType.RAW_SMS_DATE;
        }

        /// <summary>
        /// Maps the three distribution field types to 1, 2 and 3, for example RAW_SMS_PHONE_NUMBER
        /// to 2; any other type throws ArgumentException.
        /// </summary>
        private int ToBackupSettingsConstant(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.RAW_SMS_NOTIFICATION_SERVICE:
                    return 1;
                case FieldType.RAW_SMS_PHONE_NUMBER:
                    return 2;
                case FieldType.RAW_SMS_DATE:
                    return 3;
                default:
                    throw new System.ArgumentException("Unsupported field type");
            }
        }
    }
}
