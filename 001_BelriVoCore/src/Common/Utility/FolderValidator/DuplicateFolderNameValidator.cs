/*
 * Rejects a folder name already used by one of the account's folders. It loads the full folder
 * list from the store and compares names exactly, so any folder type counts, as does a name
 * differing only in case or whitespace.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class DuplicateFolderNameValidator : IFolderValidator
    {
        private readonly IAccount _account;
        private readonly string _folderName;
        private readonly CommonDataStore _store;

        public DuplicateFolderNameValidator(
            IAccount account,
            string folderName,
            CommonDataStore store
            )
        {
            _account = account;
            _folderName = folderName;
            _store = store;
        }

        public async Task<FolderValidateResult> ValidateAsync()
        {
            var folderList = await _store.GetFolderListAsync(_account);
            var errorData = FolderSettingsErrorCodes.DuplicateFolderName.GetErrorData(ErrorLevel.WARN);
            // Despite its name, valid is true when a folder with the same name exists, and that
            // case produces the failure result.
            var valid = folderList.Any(arg => arg.FolderName == _folderName);
            var ret = valid
                ? new FolderValidateResult
                {
                    IsValid = false,
                    Message = AppCoreResources.DuplicateUserFolderName,
                    ErrorData = errorData,
                }
                : FolderValidateResult.Success;

            return ret;
        }
    }
}
