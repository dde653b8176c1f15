/*
 * Appends the resource suffix to a base error text, then fills the error data's code into the
 * result.
 */
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Error;

namespace BelriVo.Core.UI
{
    public static class ErrorCodeUtil
    {
        public static string CreateErrorTextWithCode(this string baseErrorContext, IErrorData errorData)
        {
            if (errorData is null)
            {
                return null;
            }

            // The base text is joined before formatting, so any braces in it are parsed as format
            // placeholders too.
            return string.Format(baseErrorContext + AppResources.ErrorCodeBaseContent, errorData.GetErrorCode().ToString());
        }
    }
}
