/*
 * Factory that builds per-account validators for the folder count limit, for a proposed folder
 * name, or for an optional folder id with field conditions.
 */
using System.Collections.Generic;
using BelriVo.Core.Data;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public interface IFolderValidatorFactory
    {
        IFolderValidator GetFolderNumberLimitValidator(IAccount account);
        IFolderValidator GetFolderNameValidator(IAccount account, string folderName);
        IFolderValidator GetFolderValidator(IAccount account, long? folderId, IList<FieldConditionData> conditions);
    }
}
