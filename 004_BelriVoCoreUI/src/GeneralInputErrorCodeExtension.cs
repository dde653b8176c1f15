/*
 * Turns a general input error code into error data of type GeneralInputError, keeping its integer
 * value, the level and the optional exception.
 */
using System;
using BelriVo.Core.Error;

namespace BelriVo.Core.UI
{
    public static class GeneralInputErrorCodeExtension
    {
        public static IErrorData GetErrorData(this GeneralInputErrorCode code, ErrorLevel level = default, Exception e = null)
        {
            return new BaseErrorData(ErrorType.GeneralInputError, level, (int) code, e);
        }
    }
}
