/*
 * Rejects a folder name that is null, empty or only whitespace.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderEmptyNameValidator : IFolderValidator
    {
        private readonly string _folderName;

        public FolderEmptyNameValidator(string folderName)
        {
            _folderName = folderName;
        }

        public Task<FolderValidateResult> ValidateAsync()
        {
            var errorData = FolderSettingsErrorCodes.NameIsEmpty.GetErrorData(ErrorLevel.WARN);
            // IsNullOrWhiteSpace covers null as well, so this validator does not throw on a
            // missing name.
            var ret = string.IsNullOrWhiteSpace(_folderName)
                ? new FolderValidateResult
                {
                    IsValid = false,
                    Message = AppCoreResources.EmptyUserFolderName,
                    ErrorData = errorData,
                }
                : FolderValidateResult.Success;

            return Task.FromResult(ret);
        }
    }
}
