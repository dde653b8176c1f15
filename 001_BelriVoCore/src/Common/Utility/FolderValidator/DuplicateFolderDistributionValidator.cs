/*
 * Checks that the distribution conditions being saved for a folder do not already route to a
 * different user-made folder of the same account. The data store returns matching existing
 * distributions. The first match in another user-made folder turns into a warning result naming
 * the field category, the duplicated value and that folder's name.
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
    public class DuplicateFolderDistributionValidator : IFolderValidator
    {
        private readonly long? _folderId;
        private readonly int _accountId;
        private readonly IList<FieldConditionData> _conditions;
        /// <summary>
        /// Internally settable, so a substitute store can be injected; it defaults to a new
        /// CommonDataStore.
        /// </summary>
        internal CommonDataStore DataStore { private get; set; } = new CommonDataStore();

        public DuplicateFolderDistributionValidator(long? folderId, int accountId, IList<FieldConditionData> conditions)
        {
            _folderId = folderId;
            _accountId = accountId;
            _conditions = conditions;
        }

        public async Task<FolderValidateResult> ValidateAsync()
        {
            var folderDistributionList = await DataStore.GetDuplicateConditionsAsync(_accountId, _conditions);

            // Excludes the folder being edited by comparing FolderId with _folderId. When
            // _folderId is null (a new folder), every user-made match qualifies. Non-user-made
            // folders are ignored.
            var duplicatedFolderDistribution = folderDistributionList.FirstOrDefault(arg => arg.Folder.FolderType == FolderType.UserMade && arg.Folder.FolderId != _folderId);
            // Passes when there is no match, when the match has no FieldType, or when its string
            // value is null or empty. The null-conditional covers the no-match case.
            if (duplicatedFolderDistribution?.Condition.FieldType == null || string.IsNullOrEmpty(duplicatedFolderDistribution.Condition.stringValue))
            {
                return FolderValidateResult.Success;
            }

            // For field types other than Domain, Subject and MailAddress, type stays empty and the
            // message is formatted with an empty category.
            string type = string.Empty;
            switch (FieldTypeUtil.ToFieldType(duplicatedFolderDistribution.Condition.FieldType.Value))
            {
                case FieldType.Domain:
                    type = AppCoreResources.FolderDistributionCategoryDomain;
                    break;
                case FieldType.Subject:
                    type = AppCoreResources.FolderDistributionCategorySubject;
                    break;
                case FieldType.MailAddress:
                    type = AppCoreResources.FolderDistributionCategoryMailAddress;
                    break;
            }

            // Format arguments in order: category label, duplicated keyword, name of the folder
            // that already uses it.
            var message = string.Format(AppCoreResources.DuplicateDistribution, type,
                duplicatedFolderDistribution.Condition.stringValue, duplicatedFolderDistribution.Folder.FolderName);

            var errorData = FolderSettingsErrorCodes.DuplicateDistribution.GetErrorData(ErrorLevel.WARN);

            return new FolderValidateResult()
            {
                IsValid = false,
                Message = message,
                ErrorData = errorData
            };
        }
    }
}
