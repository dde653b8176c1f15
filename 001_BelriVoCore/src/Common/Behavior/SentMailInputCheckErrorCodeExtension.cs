/*
 * Wraps a sent-mail input error code into error data of type SentMailInputError, storing the
 * enum's integer value as the code.
 */
using BelriVo.Core.Error;
using System;

namespace BelriVo.Core.Common.Behavior
{
    public static class SentMailInputCheckErrorCodeExtension
    {
        public static IErrorData GetErrorData(this SentMailInputErrorCode code, ErrorLevel level, Exception e)
        {
            return new BaseErrorData(ErrorType.SentMailInputError, level, (int)code, e);
        }
    }
}
