using System.Threading.Tasks;
using BelriVo.Core.Error;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// <see cref="MailAddressErrorCodes" />の拡張
    /// <see cref="MailAddressErrorCodes" />
    /// </summary>
    public static class MailAddressErrorCodeExtension
    {
        /// <summary>
        /// <see cref="MailAddressErrorCodes" />より、<see cref="IErrorData" />を作成する
        /// </summary>
        /// <param name="code"><see cref="MailAddressErrorCodes" /></param>
        /// <param name="level"><see cref="ErrorLevel" /></param>
        /// <param name="e"><see cref="System.Exception" /></param>
        /// <returns></returns>
        public static IErrorData GetErrorData(this MailAddressErrorCodes code, ErrorLevel level, System.Exception e = null)
        {
            // The enum value becomes the numeric error code under the MailAddressError type.
            return new BaseErrorData(ErrorType.MailAddressError, level, (int)code, e);
        }

        /// <summary>
        /// <see cref="MailAddressErrorCodes" />と送信データから<see cref="IErrorData" />を作成する
        /// </summary>
        /// <param name="code"><see cref="MailAddressErrorCodes" /></param>
        /// <param name="level"><see cref="ErrorLevel" /></param>
        /// <param name="e"><see cref="System.Exception" /></param>
        /// <returns></returns>
        public static async Task<IErrorData> GetErrorDataWithSendDataAsync(this MailAddressErrorCodes code, ErrorLevel level, System.Exception e)
        {
            BaseErrorData errorData = new BaseErrorData(ErrorType.MailAddressError, level, (int)code, e);
            // Sends the error data when needed before returning it, so callers get the data after
            // the send step has run.
            await errorData.SendErrorDataIfNeededAsync();
            return errorData;
        }
    }
}
