/*
 * Rejects folder names that contain any listed character, returning a warning-level
 * InvalidFolderNameForServer error with a localized message, and returns success otherwise. The
 * check is synchronous and is wrapped in a completed Task to fit IFolderValidator.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Utility.FolderValidator
{
    public class DrarinixFolderInvalidCharacterValidator : IFolderValidator
    {
        private readonly string _folderName;
        private readonly char[] _invalidCharacters = new char[] { '%', '*', '#', '&', '+', '-', '/', '\\', '~', '\r', '\n' };
        public DrarinixFolderInvalidCharacterValidator(string folderName)
        {
            _folderName = folderName;
        }
        public Task<FolderValidateResult> ValidateAsync()
        {
            var errorData = FolderSettingErrorCodesExtension.GetErrorData(FolderSettingsErrorCodes.InvalidFolderNameForServer, ErrorLevel.WARN);
            // IndexOfAny returns -1 only when none of the characters occur, so "a/b" fails on the
            // slash while "Work items" passes.
            var result = _folderName.IndexOfAny(_invalidCharacters) != -1
                ? new FolderValidateResult
                {
                    IsValid = false,
                    Message = AppCoreResources.IncludeInvalidCharacterForUserFolderName,
                    ErrorData = errorData
                }
                : FolderValidateResult.Success;
            return Task.FromResult(result);
        }
    }
}
