/*
 * Maps an address validation result to an error code string. It takes the error data at WARN level
 * and renders its numeric code as text; a result with no matching error gives null.
 */
namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// ValidatedResultの拡張メソッド
    /// </summary>
    public static class AddressValidatedResultExtension
    {
        /// <summary>
        /// 指定したAddressValidateResultの値に対応するエラーコードを返却する
        /// 対応するエラーコードがない場合、Nullを返却する
        /// </summary>
        /// <param name="result">変換するResult値</param>
        /// <returns></returns>
        public static string ConvertErrorCode(this AddressValidatedResult result)
        {
            Error.IErrorData errorData = null;
            string errorCode = null;
            switch (result)
            {
                // An address and a domain that fail the pattern check both map to the same RFC
                // error, so the code alone does not tell them apart.
                case AddressValidatedResult.MisMatchAddressPattern:
                case AddressValidatedResult.MisMatchDomainPattern:
                    errorData = MailAddressErrorCodes.MailAddressRfcError.GetErrorData(Error.ErrorLevel.WARN);
                    break;
                case AddressValidatedResult.OverMaxLength:
                    errorData = MailAddressErrorCodes.MailAddressOverLimitError.GetErrorData(Error.ErrorLevel.WARN);
                    break;
                case AddressValidatedResult.Blank:
                    errorData = MailAddressErrorCodes.MailAddressBlankError.GetErrorData(Error.ErrorLevel.WARN);
                    break;
                // Valid and any value not listed here leave errorData null, so the method returns
                // null.
                case AddressValidatedResult.Valid:
                default:
                    break;
            }

            if (errorData != null)
            {
                errorCode = errorData.GetErrorCode().ToString();
            }

            return errorCode;
        }
    }
}
