
/*
 * Turns a phone number into the form used for provisioning lookup: a number starting with "+" is
 * converted to national form, then hyphens are removed.
 */
namespace DRARINIX.Extensions
{
    /// <summary>
    /// 電話番号の拡張メソッド
    /// </summary>
    public static class DrarinixPhoneNumberExtension
    {
        private const string LogTag = nameof(DrarinixPhoneNumberExtension);

        /// <summary>
        /// プロビジョニング取得に使用する番号に変換する
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="countryCode">国コード(ISO3166)</param>
        /// <returns>プロビジョニング取得に使用する番号</returns>
        public static string ToProvisioningNumber(this string number, string countryCode)
        {
            // A null or empty country code falls back to "JP"; a number without a leading "+" is
            // only stripped of hyphens.
            var nationalNumber = number.StartsWith("+")
                ? BelriVo.Core.Common.Extensions.PhoneNumberExtension.ToNationalNumber(number, !string.IsNullOrEmpty(countryCode) ? countryCode : "JP")
                : number;
            return nationalNumber.Replace("-", "");
        }
    }
}
