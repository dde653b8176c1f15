/*
 * Turns a data-store error code into error data of type DataStoreError, keeping its integer value,
 * the level and the optional exception.
 */
using System;
using BelriVo.Core.Error;

namespace BelriVo.Core.UI
{
    public static class DataStoreErrorCodeExtension
    {
        public static IErrorData GetErrorData(this DataStoreErrorCode code, ErrorLevel level = default, Exception e = null)
        {
            return new BaseErrorData(ErrorType.DataStoreError, level, (int) code, e);
        }
    }
}
