using BelriVo.Core.Error;
using System;

namespace BelriVo.Core.Common.Folder
{
    public static class FolderSettingErrorCodesExtension
    {
        /// <summary>
        /// Stores the code as its int value in the error data, under the folder settings error type.
        /// </summary>
        public static IErrorData GetErrorData(this FolderSettingsErrorCodes code, ErrorLevel level, Exception e = null)
        {
            return new BaseErrorData(ErrorType.FolderSettingsError, level, (int)code, e);
        }
    }
}
