/*
 * Replaces the default folder-name validator with a composite of six checks in this order: empty
 * name, delimiter, invalid characters, reserved names, duplicates and SJIS-style length.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.DataStore;

namespace DRARINIX.Common.Droid.Utility.FolderValidator
{
    public class DrarinixFolderValidatorFactory : DefaultFolderValidatorFactory
    {
        public override IFolderValidator GetFolderNameValidator(IAccount account, string folderName)
        {
            return new CompositeFolderValidator(new IFolderValidator[]
            {
                new FolderEmptyNameValidator(folderName),
                new FolderDelimiterValidator(account, folderName),
                new DrarinixFolderInvalidCharacterValidator(folderName),
                new ReservedFolderNameValidator(account, folderName),
                new DuplicateFolderNameValidator(account, folderName, new CommonDataStore()),
                new DrarinixFolderNameLengthValidator(folderName)
            });
        }
    }
}
