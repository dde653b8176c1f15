/*
 * Rejects a folder name that contains the account's folder hierarchy delimiter, using "/" when the
 * account has none set. The work is synchronous, and the result is wrapped in a completed Task.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.DataStore;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderDelimiterValidator : IFolderValidator
    {
        private readonly IAccount _account;
        private readonly string _folderName;

        public FolderDelimiterValidator(IAccount account, string folderName)
        {
            _account = account;
            _folderName = folderName;
        }

        public Task<FolderValidateResult> ValidateAsync()
        {
            // Both a null and an empty FolderDelimiter fall back to "/".
            var delimiter = string.IsNullOrEmpty(_account.FolderDelimiter) ? "/" : _account.FolderDelimiter;
            var errorData = FolderSettingsErrorCodes.InvalidFolderNameForServer.GetErrorData(ErrorLevel.WARN);
            // Contains is an ordinal substring test, so a delimiter of several characters must
            // appear in full to fail the name.
            var validateResult = !_folderName.Contains(delimiter)
                ? FolderValidateResult.Success
                : new FolderValidateResult()
                  {
                      IsValid = false,
                      Message = AppCoreResources.IncludeInvalidCharacterForUserFolderName,
                      ErrorData = errorData
                  };
            
            return Task.FromResult(validateResult);
        }
    }
}
