/*
 * Rejects a folder name containing any character from a fixed set, which includes spaces, line
 * breaks, dots, slashes, brackets and most punctuation.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.Folder;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderInvalidCharacterValidator : IFolderValidator
    {
        private readonly string _folderName;

        /// <summary>
        /// Space, '-' and '.' are also in the set, so a name like "my-folder" or "a b" is rejected.
        /// </summary>
        private readonly char[] _invalidCharacters =
        {
            '\r', '\n', '%', '*', '#', '&', ' ', '"', '$', '\'', '(', ')', '+', '-', '.', '/', ':', ';', '<', '>', '?',
            '@', '[', '\\', ']', '^', '{', '|', '}', '~'
        };

        public FolderInvalidCharacterValidator(string folderName)
        {
            _folderName = folderName;
        }

        public Task<FolderValidateResult> ValidateAsync()
        {
            var errorData = FolderSettingsErrorCodes.InvalidFolderNameForServer.GetErrorData(ErrorLevel.WARN);
            // IndexOfAny returns -1 only when none of the characters occur; any occurrence,
            // anywhere in the name, fails it.
            var ret = _folderName.IndexOfAny(_invalidCharacters) != -1
                ? new FolderValidateResult
                {
                    IsValid = false,
                    Message = AppCoreResources.IncludeInvalidCharacterForUserFolderName,
                    ErrorData = errorData,
                }
                : FolderValidateResult.Success;

            return Task.FromResult(ret);
        }
    }
}
