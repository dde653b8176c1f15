/*
 * Outcome of one folder validation: a validity flag, a user-facing message, and error data for
 * failures.
 */
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;
using BelriVo.Core.Error;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public class FolderValidateResult
    {
        public bool IsValid { get; set; }

        /// <summary>
        /// One shared instance is returned by every validator on success. It has public setters, so
        /// changing its properties changes every later Success result.
        /// </summary>
        public static FolderValidateResult Success { get; } = new FolderValidateResult
        {
            IsValid = true
        };

        public string Message { get; set; } = string.Empty;

        public IErrorData ErrorData { get; set; }
    }
}
