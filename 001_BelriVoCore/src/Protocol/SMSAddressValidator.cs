/*
 * Checks SMS addresses by looking for a phone-number pattern. It sets no length limit, does not
 * support domain validation, and Normalize returns its input unchanged.
 */
using System.Text.RegularExpressions;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// SMSアドレスを検証するクラス
    /// </summary>
    internal class SMSAddressValidator : IAddressValidator
    {
        public int MaxAddressBytes { get; }

        internal SMSAddressValidator()
        {
            MaxAddressBytes = int.MaxValue;
        }

        /*
         * 電話番号を検証するよう　
         */
        private const string PhonePattern = "\\(?\\d{3}\\)?[-\\.]? *\\d{3}[-\\.]? *[-\\.]?\\d{4}";
        /// <summary>
        /// The pattern is not anchored, so IsMatch succeeds when a number appears anywhere in the
        /// string. "1234567890" and "(123) 456-7890" both match, as does text that surrounds such a
        /// number.
        /// </summary>
        private static readonly Regex PhoneRegex = new Regex(PhonePattern, RegexOptions.IgnoreCase);

        /// <summary>
        /// メールアドレスのバリデーションを検証する
        /// </summary>
        /// <param name="address">検証するアドレス</param>
        public AddressValidatedResult ValidateAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return AddressValidatedResult.Blank;
            }

            // ValidateAddress never compares Length with MaxAddressBytes, so any non-empty text
            // that contains a match is Valid.
            if (!isPhoneNumber(address))
            {
                return AddressValidatedResult.MisMatchAddressPattern;
            }

            return AddressValidatedResult.Valid;
        }

        /// <inheritdoc />
        public AddressValidatedResult ValidateDomain(string domain)
        {
            throw new System.NotSupportedException("ValidateDomain function is not supported in SMSAddressValidator");
        }

        /// <inheritdoc />
        public string Normalize(string address)
        {
            return address;
        }

        private bool isPhoneNumber(string address)
        {
            // Returns false on null or empty input without running the regex.
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            return PhoneRegex.IsMatch(address);
        }
    }
}
