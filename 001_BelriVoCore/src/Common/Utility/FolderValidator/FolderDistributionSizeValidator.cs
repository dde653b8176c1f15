/*
 * Enforces a per-account cap on the total number of distribution conditions. It loads all of the
 * account's folders, then their distributions, and counts the conditions outside the folder being
 * edited. It then adds the count about to be saved, and a total over the cap yields a warning
 * result.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Data;
using BelriVo.Core.Error;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderDistributionSizeValidator : IFolderValidator
    {
        /// <summary>
        /// The limit is inclusive: a total of exactly 400 passes.
        /// </summary>
        internal const int MaxDistributionRulesPerAccount = 400;

        private readonly long? _folderId;
        private readonly IAccount _account;
        private readonly IList<FieldConditionData> _conditions;

        /// <summary>
        /// Internally settable, so a substitute store can be injected; it defaults to a new
        /// CommonDataStore.
        /// </summary>
        internal CommonDataStore DataStore { private get; set; } = new CommonDataStore();

        internal FolderDistributionSizeValidator(
            long? folderId,
            IAccount account,
            IList<FieldConditionData> conditions)
        {
            _folderId = folderId;
            _account = account;
            _conditions = conditions;
        }

        public async Task<FolderValidateResult> ValidateAsync()
        {
            if (await ValidateInternalAsync())
                return FolderValidateResult.Success;

            var errorData = FolderSettingsErrorCodes.TooManyDistribution.GetErrorData(ErrorLevel.WARN);
            return new FolderValidateResult()
            {
                IsValid = false,
                Message = AppCoreResources.TooManyDistributionError,
                ErrorData = errorData
            };
        }

        private async Task<bool> ValidateInternalAsync()
        {
            var folders = await DataStore.GetFolderListAsync(_account);
            var folderIds = folders.Select(arg => arg.FolderId);
            var distributions = await DataStore.GetDistributionListAsync(folderIds);

            IEnumerable<IDistribution> targetDistributions;
            // A null _folderId means a new folder, so every existing distribution counts.
            // Otherwise the edited folder's current conditions are excluded, because _conditions
            // replaces them.
            if (_folderId == null)
            {
                targetDistributions = distributions;
            }
            else
            {
                targetDistributions = distributions.Where(arg => arg.FolderId != _folderId);
            }

            var conditionCountFromOtherFolders = targetDistributions.SelectMany(arg => arg.FieldConditionList).Count();
            // Example: 10 new conditions and 390 elsewhere give 400, which passes. With 391
            // elsewhere the total is 401, which fails.
            return _conditions.Count + conditionCountFromOtherFolders <= MaxDistributionRulesPerAccount;
        }
    }
}
