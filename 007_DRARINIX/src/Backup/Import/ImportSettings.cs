/*
 * Restores app settings from backup files named setting_data.json. Each file's UTF-8 text is
 * deserialized into JsonData and applied in a fixed order. First come the external-image flag and
 * the primary account's removal period, then combined accounts are re-linked through the
 * provisioning client. Next, distribution conditions are cleared on existing folders named in the
 * backup, filters are recreated under non-clashing names, and user folders and their distribution
 * rules are restored. Names of filters created during a run are kept on the instance, so that
 * state carries across files handled by the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.Protocol;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;
using Unity;
using BelriVo.Core.Logging;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;

namespace DRARINIX.Backup.Import
{
    public class ImportSettings
    {
        private const string TAG = "ImportSettings";
        private CommonDataStore _dataStore { get; }
        private AccountManager _accountManager { get; }
        private IProvisioningClient _provisioningClient;
        private IAccountMigration _accountMigration;
        /// <summary>
        /// Names of filters created by this instance. CreateFiltername checks them because the
        /// registered-filter list is read only once per JSON file and does not include filters
        /// added since.
        /// </summary>
        private readonly IList<string> _alreadyRegisteredFilterNames = new List<string>();

        /// <summary>
        /// Limit on IMAP4 accounts: once the device already has this many, a combined account is
        /// released on the provisioning side instead of being set up.
        /// </summary>
        private const int MaxAccountNum = 5;
        private const string COMBINED_ACCOUNTS_TELNO_IS_NULL = "Combined accounts telno is null";

        /// <summary>
        /// Numeric codes as they appear in the backup JSON. Folder type 4 marks a user folder, and
        /// distribution types 1 to 3 map to receive-account, sender and subject conditions in
        /// RestoreFolderConditionsAsync.
        /// </summary>
        private const int BackupFolderTypeUser = 4;
        private const int DistributionTypeAccount = 1;
        private const int DistributionTypeFrom = 2;
        private const int DistributionTypeSubject = 3;

        /// <summary>
        /// The parameterless chain builds its own data store and account manager. The middle
        /// constructor adds a provisioning client created with a null argument and a new account
        /// migration, and the four-argument form lets all of these be passed in.
        /// </summary>
        public ImportSettings() : this(new CommonDataStore(), new AccountManager())
        {
        }

        internal ImportSettings(CommonDataStore dataStore, AccountManager accountManager)
            : this(dataStore, accountManager, new ProvisioningClient(null), new AccountMigration())
        {
        }

        internal ImportSettings(CommonDataStore dataStore, AccountManager accountManager, IProvisioningClient client, IAccountMigration migration)
        {
            _dataStore = dataStore;
            _accountManager = accountManager;
            _provisioningClient = client;
            _accountMigration = migration;
        }

        /// <summary>
        /// Deserializes one backup's JSON text. Null input or any deserialization error yields
        /// null, which RestoreFromJsonAsync turns into -1.
        /// </summary>
        public JsonData Import(string jsonData)
        {
            if (jsonData == null)
            {
                return null;
            }

            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<JsonData>(jsonData);
            }
            catch (Exception e)
            {
                Logging.Error(TAG, "Import failed", e);
                return null;
            }
        }

        /// <summary>
        /// Handles only paths ending in setting_data.json (ordinal match), in list order. It
        /// returns -1 for a null list and stops at the first negative restore result. Otherwise it
        /// returns the last result, which is 0, and 0 also when no file matches. Cancellation is
        /// checked only on entry, and exceptions are logged and rethrown.
        /// </summary>
        public async Task<int> Import(IList<string> importFiles, CancellationToken token, IProgressNotification progressNotification)
        {
            token.ThrowIfCancellationRequested();
            if (importFiles == null)
            {
                Logging.Error(TAG, "Import failed: file list to import is null");
                return -1;
            }
            int ret = 0;
            ISettingData reader = DependencyManager.Instance.Container.Resolve<ISettingData>();
            try
            {
                foreach (string file in importFiles.Where(file => file.EndsWith("setting_data.json", StringComparison.Ordinal)))
                {
                    byte[] data = reader.ReadFile(file);
                    string str = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
                    JsonData jsonData = Import(str);
                    ret = await RestoreFromJsonAsync(jsonData);
                    // Progress advances by the file's byte count even when the restore failed,
                    // because the update comes before the early return.
                    progressNotification.Update(data.Length);
                    if (ret < 0)
                    {
                        return ret;
                    }
                }
                return ret;
            }
            catch (Exception e)
            {
                Logging.Error(TAG, "Import", e);
                throw;
            }
        }

        /// <summary>
        /// Returns -1 only when the JSON or its Setting section is missing; otherwise it returns 0
        /// after every step, and exceptions from the steps propagate. Folder distributions are
        /// cleared before filters and user folders are restored, so folders named in the backup
        /// start with no conditions before new rules are written.
        /// </summary>
        private async Task<int> RestoreFromJsonAsync(JsonData jsonData)
        {
            if (jsonData == null || jsonData.Setting == null)
            {
                return -1;
            }

            if (jsonData.Setting.IsLoadExternalImage.HasValue)
            {
                var container = _dataStore.GetSettingContainerBuilder();
                bool value = jsonData.Setting.IsLoadExternalImage.Value;
                container.IsLoadExternalImage(value);

                await _dataStore.UpdateSettingsDataAsync(container.Build());
            }

            if (jsonData.Setting.RemovePeriodDays.HasValue)
            {
                // Wraps the primary account in an EditableAccount so the removal period can be set
                // before the update.
                var account = new EditableAccount(await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager));
                int value = jsonData.Setting.RemovePeriodDays.Value;
                account.RemovePeriodDays = value;

                await _accountManager.UpdateAccountAsync(account);
            }

            await RestoreAccountSettingsAsync(jsonData.AccountSettings);

            await ClearFolderDistributionsAsync(jsonData);

            await RestoreFilterSettingsFromJsonAsync(jsonData);

            await RestoreFolderSettingsFromJsonAsync(jsonData);

            return 0;
        }

        internal async Task RestoreFilterSettingsFromJsonAsync(JsonData jsonData)
        {
            if (jsonData.FilterSettings == null)
            {
                return;
            }

            // Existing filters are fetched once per call. Each backup filter is then restored in
            // order, and name clashes are resolved against this list and against filters created
            // earlier in the run.
            var registeredFilters = await _dataStore.GetFilterListAsync();
            foreach (FilterSettingsData filterData in jsonData.FilterSettings)
            {
                await RestoreFilterAsync(filterData, registeredFilters);
            }
        }

        /// <summary>
        /// Any exception while converting the condition tree skips this filter silently, and
        /// nothing is created for it. Otherwise the filter is created under a possibly suffixed
        /// name, with Editable set only when the backup has a value for it.
        /// </summary>
        internal virtual async Task RestoreFilterAsync(FilterSettingsData filterData, IList<IFilter> registeredFilters)
        {
            var builder = _dataStore.GetFilterBuilder(null);
            builder.FilterName(CreateFiltername(filterData.FilterName, registeredFilters));
            if (filterData.Editable.HasValue)
            {
                builder.Editable(filterData.Editable.Value);
            }
            try
            {
                if (filterData.OperateCondition != null)
                {
                    builder.OperateCondition(ConvertOperateCondition(filterData.OperateCondition));
                }
            }
            catch (Exception)
            {
                return;
            }

            await CreateFilterAsync(builder.Build());
        }

        internal IOperateCondition ConvertOperateCondition(OperateData operateData)
        {
            if (operateData == null)
            {
                return null;
            }
            // Rebuilds the condition tree recursively, keeping the node's operate type. Null field
            // entries and null child nodes are dropped, and child operate conditions are converted
            // depth-first.
            IOperateCondition operateCondition = LocalOperateConditionBuilder.NewOperateCondition(operateData.OperateType);
            if (operateData.FieldConditions != null)
            {
                foreach (FieldData fieldData in operateData.FieldConditions)
                {
                    var fieldCondition = ConvertFieldCondition(fieldData);
                    if (fieldCondition != null)
                    {
                        operateCondition.AddFieldCondition(fieldCondition);
                    }
                }
            }

            if (operateData.OperateConditions != null)
            {
                foreach (OperateData childOperate in operateData.OperateConditions)
                {
                    var childOperateCondition = ConvertOperateCondition(childOperate);
                    if (childOperateCondition != null)
                    {
                        operateCondition.AddOperateCondition(childOperateCondition);
                    }
                }
            }

            return operateCondition;
        }

        internal IFieldCondition ConvertFieldCondition(FieldData fieldData)
        {
            if (fieldData == null)
            {
                return null;
            }

            // Exceptions from the builder are rethrown unchanged and reach the catch in
            // RestoreFilterAsync, which then skips the whole filter.
            try
            {
                return LocalFieldConditionBuilder.NewFieldCondition(fieldData.FieldType, fieldData.FieldStringValue, null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the name unchanged if no existing filter uses it. Otherwise it appends _1, _2
        /// and so on, recursing until the suffixed name is free among existing filters and those
        /// created this run. For example, with Work and Work_1 existing, count 1 gives Work_1,
        /// which is taken, so the call with count 2 returns Work_2.
        /// </summary>
        internal string CreateFiltername(string filterName, IList<IFilter> registeredFilters, int count = 1)
        {
            if (registeredFilters.Any(arg => arg.FilterName == filterName))
            {
                string nextFilterName = filterName + string.Format("_{0}", count);
                if (registeredFilters.Any(arg => arg.FilterName == nextFilterName) || _alreadyRegisteredFilterNames.Any(arg => arg == nextFilterName))
                {
                    return CreateFiltername(filterName, registeredFilters, count + 1);
                }
                return nextFilterName;
            }
            return filterName;
        }

        private async Task CreateFilterAsync(IFilter filter)
        {
            IFilter result = await _dataStore.CreateFilterAsync(filter);
            // Records the name the store returned, so later CreateFiltername calls treat it as
            // taken.
            _alreadyRegisteredFilterNames.Add(result.FilterName);
        }

        /// <summary>
        /// Empties the field conditions of each existing primary-account folder whose name appears
        /// in the backup's folder settings, whatever its folder type. It does nothing if there is
        /// no primary account or the account has no folders.
        /// </summary>
        internal async Task ClearFolderDistributionsAsync(JsonData jsonData)
        {
            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            if (primaryAccount == null)
            {
                return;
            }

            IList<IFolder> registeredFolders = await _dataStore.GetFolderListAsync(primaryAccount);
            if (!registeredFolders.Any())
            {
                return;
            }
            IList<IFolderUpdateContainer> updateContainers = new List<IFolderUpdateContainer>();
            // Duplicate folder names in the backup are collapsed to their first entry.
            List<FolderSettingsData> folderSettings = jsonData.FolderSettings?.GroupBy(d => d.FolderName).Select(d => d.FirstOrDefault()).ToList();
            if (folderSettings != null)
            {
                foreach (IFolder folder in registeredFolders)
                {
                    if (folderSettings.Any(arg => arg.FolderName == folder.FolderName))
                    {
                        IFolderUpdateContainer folderUpdateContainer = (await _dataStore.GetFolderUpdateContainerBuilderAsync(folder.FolderId))
                            .FieldConditions(new List<FieldConditionData>()).Build();
                        updateContainers.Add(folderUpdateContainer);
                    }
                }
            }

            // Runs even when no folder matched or FolderSettings is null; in that case the update
            // list is empty.
            await _dataStore.UpdateFolderAsync(updateContainers);
        }

        internal async Task RestoreFolderSettingsFromJsonAsync(JsonData jsonData)
        {
            // Runs only if the backup holds at least one user folder (type 4).
            if (jsonData.FolderSettings == null || !jsonData.FolderSettings.Any(arg => arg.FolderType == BackupFolderTypeUser))
            {
                return;
            }

            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            IList<IFolder> registeredFolders = await _dataStore.GetFolderListAsync(primaryAccount);
            var groupBy = jsonData.FolderSettings.GroupBy(d => d.FolderName).Select(d => d.FirstOrDefault());
            // Handles each distinct folder name whose first backup entry is a user folder. The
            // folder is found or created, then its distribution rules are written to the resulting
            // id.
            foreach (var folderData in groupBy.Where(arg => arg.FolderType == BackupFolderTypeUser))
            {
                long? folderId = await RestoreFolderAsync(primaryAccount, folderData, registeredFolders);
                await RestoreFolderConditionsAsync(folderData, folderId);
            }
        }

        /// <summary>
        /// Returns null for a blank name or missing type. It also returns null when the existing
        /// folder of that name is not a FolderDrarinix folder, and then its conditions are left
        /// alone.
        /// </summary>
        internal virtual async Task<long?> RestoreFolderAsync(IAccount account, FolderSettingsData folderData, IList<IFolder> registeredFolders)
        {
            if (string.IsNullOrWhiteSpace(folderData.FolderName) || !folderData.FolderType.HasValue)
            {
                return null;
            }
            // A folder is created only when no folder of that name exists, and it is always
            // FolderDrarinix whatever the backup's type value.
            if (registeredFolders.All(arg => arg.FolderName != folderData.FolderName))
            {
                IFolderBuilder builder = _dataStore.GetFolderBuilder(account);
                builder.FolderName(folderData.FolderName)
                    .FolderType(FolderType.FolderDrarinix);

                return await CreateFolderAsync(account, builder.Build());
            }

            return registeredFolders.FirstOrDefault(arg => arg.FolderName == folderData.FolderName && arg.FolderType == FolderType.FolderDrarinix)?.FolderId;

        }

        internal async Task<long?> CreateFolderAsync(IAccount account, IFolder folder)
        {
            // The flag passed to the store is true only for IMAP4 accounts. The store returns a
            // list, and the id of its first folder, or null if the list is empty, is the result.
            bool createImapFolder = account.ProtocolType == ProtocolType.Imap4;
            IFolder result = (await _dataStore.CreateFolderAsync(account, new IFolder[] { folder }, createImapFolder)).FirstOrDefault();
            return result?.FolderId;
        }

        internal async Task RestoreFolderConditionsAsync(FolderSettingsData folderData, long? folderId)
        {
            // Does nothing when no folder id was resolved or the backup folder has no
            // distributions.
            if (!folderId.HasValue || folderData.FolderDistributions == null || !folderData.FolderDistributions.Any())
            {
                return;
            }
            // Keeps only entries of type 1, 2 or 3 with a non-blank rule, so no entry that passes
            // this filter can reach the ArgumentException below.
            var distribution = folderData.FolderDistributions.Where(arg => (arg.DistributionType == DistributionTypeSubject || arg.DistributionType == DistributionTypeAccount || arg.DistributionType == DistributionTypeFrom) && !string.IsNullOrWhiteSpace(arg.DistributionRule)).ToList();
            var folderConditions = distribution.Select(arg =>
            {
                if (arg.DistributionType.HasValue)
                {
                    switch (arg.DistributionType.Value)
                    {
                        case DistributionTypeSubject:
                            return new FieldConditionData
                            {
                                FieldType = BelriVo.Core.DataStore.FieldTypeUtil.FromFieldType(BelriVo.Core.DataStore.FieldType.MailSubject),
                                stringValue = arg.DistributionRule
                            };
                        case DistributionTypeAccount:
                            return new FieldConditionData
                            {
                                FieldType = BelriVo.Core.DataStore.FieldTypeUtil.FromFieldType(BelriVo.Core.DataStore.FieldType.ReceiveAccount),
                                stringValue = arg.DistributionRule
                            };
                        case DistributionTypeFrom:
                            return new FieldConditionData
                            {
                                FieldType = BelriVo.Core.DataStore.FieldTypeUtil.FromFieldType(BelriVo.Core.DataStore.FieldType.MailFrom),
                                stringValue = arg.DistributionRule
                            };
                    }
                }
                throw new ArgumentException();
            }).ToList();
            // If every entry was filtered out, the folder keeps whatever conditions
            // ClearFolderDistributionsAsync left.
            if (!folderConditions.Any())
            {
                return;
            }
            // All rules are written in a single update as the folder's field conditions.
            FolderUpdateContainerBuilder builder = await _dataStore.GetFolderUpdateContainerBuilderAsync(folderId.Value);
            await _dataStore.UpdateFolderAsync(new[] { builder.FieldConditions(folderConditions).Build() });
        }

        internal async Task RestoreAccountSettingsAsync(AccountSettingsData accountData)
        {
            // Skips when the account name, phone number or combined-account list is missing, when
            // the primary account is POP3, or when it is IMAP4 but has a different phone number
            // from the backup.
            if (accountData == null || string.IsNullOrEmpty(accountData.AccountName) || string.IsNullOrEmpty(accountData.TelNo) || accountData.CombinedAccounts == null)
            {
                return;
            }

            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            if (primaryAccount.ProtocolType == ProtocolType.Imap4 && primaryAccount.TelNo != accountData.TelNo)
            {
                return;
            }
            if (primaryAccount.ProtocolType == ProtocolType.Pop3)
            {
                return;
            }
            foreach (var combineAccount in accountData.CombinedAccounts)
            {
                // The account list is re-read on each pass because CombiSetAsync may add accounts,
                // which affects the duplicate and limit checks below.
                var accounts = await _accountManager.GetAllAccountAsync();
                // Entries without a name or phone number, or whose phone number already belongs to
                // an account, are skipped.
                if (string.IsNullOrEmpty(combineAccount.AccountName)
                    || string.IsNullOrEmpty(combineAccount.TelNo)
                    || accounts.Any(arg => arg.TelNo == combineAccount.TelNo))
                {
                    continue;
                }
                // With five or more IMAP4 accounts already present, the combination is released
                // through the provisioning client; otherwise it is set up.
                if (accounts.Count(arg => arg.ProtocolType == ProtocolType.Imap4) >= MaxAccountNum)
                {
                    await CombiUnSetAsync(combineAccount.TelNo);
                }
                else
                {
                    await CombiSetAsync(combineAccount.TelNo);
                }
            }
        }

        /// <summary>
        /// Requires a non-empty phone number. Asks the provisioning client to unset the combination
        /// for the primary account, and throws unless the response echoes the same number.
        /// </summary>
        internal async Task CombiUnSetAsync(string combiTelNo)
        {
            if (string.IsNullOrEmpty(combiTelNo))
            {
                throw new AccountBackupRestoreException(COMBINED_ACCOUNTS_TELNO_IS_NULL);
            }

            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            var response = await _provisioningClient.ExecutePostCombiUnsetAsync(primaryAccount.TelNo, combiTelNo);
            if (response.Response.CombiTelNo != combiTelNo)
            {
                throw new AccountBackupRestoreException("Provisioning client response error. not equal telno");
            }
        }

        /// <summary>
        /// Returns 0 without changes when the server reports RequiredParamsNotExists and the number
        /// differs from the primary account's, and any other non-success throws. On success the
        /// primary account is migrated to IMAP first, then a sub-account is created from the
        /// response.
        /// </summary>
        internal async Task<int> CombiSetAsync(string combiTelNo)
        {
            if (string.IsNullOrEmpty(combiTelNo))
            {
                throw new AccountBackupRestoreException(COMBINED_ACCOUNTS_TELNO_IS_NULL);
            }

            IAccount primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
            ProvisioningResponse<CombiSetResponse> response = await _provisioningClient.ExecutePostCombiSetAsync(primaryAccount.TelNo, combiTelNo);
            if (response.ResponseCode == ResponseCode.RequiredParamsNotExists && primaryAccount.TelNo != combiTelNo)
            {
                return 0;
            }
            if (response.ResponseCode != ResponseCode.Succeed)
            {
                throw new AccountBackupRestoreException("Provisioning client response error.");
            }
            await _accountMigration.MigrateToImapAccountAsync(primaryAccount, response.Response);
            await _accountMigration.CreateSubAccountAsync(response.Response);
            return 0;
        }
    }
}
