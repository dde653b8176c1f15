using System.Collections.Generic;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    /// <summary>
    /// Builds the validators used when creating or editing a user folder. Every method is virtual,
    /// so a subclass can replace or extend the checks.
    /// </summary>
    public class DefaultFolderValidatorFactory : IFolderValidatorFactory
    {
        /// <summary>
        /// Checks only the number of user-made folders. The name and the sorting rules are
        /// validated by the other two methods.
        /// </summary>
        public virtual IFolderValidator GetFolderNumberLimitValidator(IAccount account)
        {
            return new NumOfUserFolderReachingMaxValidator(account);
        }

        public virtual IFolderValidator GetFolderNameValidator(IAccount account, string folderName)
        {
            // The list order puts the in-memory name checks ahead of the two checks that read
            // account data.
            return new CompositeFolderValidator
            {
                ValidatorList = {
                    // 1. name is empty
                    new FolderEmptyNameValidator(folderName),
                    // 2. does not contain folder delimiter
                    new FolderDelimiterValidator(account, folderName),
                    // 3. does not contain invalid character
                    new FolderInvalidCharacterValidator(folderName),
                    // 4. does not reserved folder's name
                    new ReservedFolderNameValidator(account, folderName),
                    // 5. does not duplicate other user folder's name
                    new DuplicateFolderNameValidator(account, folderName, new CommonDataStore()),
                }
            };
        }

        /// <summary>
        /// folderId is null for a new folder. A non-null id keeps that folder's own rules out of
        /// the duplicate and size checks.
        /// </summary>
        public virtual IFolderValidator GetFolderValidator(IAccount account, long? folderId, IList<FieldConditionData> conditions)
        {
            return new CompositeFolderValidator
            {
                ValidatorList = {
                    // 1. conditions does not contain invalid keyword
                    new FolderDistributionKeywordValidator(account, conditions),
                    // 2. folder distributed is not duplicated with other folders
                    new DuplicateFolderDistributionValidator(folderId, account.AccountId, conditions),
                    // 3. account does not exceed max distribution.
                    new FolderDistributionSizeValidator(folderId, account, conditions)
                }
            };
        }
    }
}
