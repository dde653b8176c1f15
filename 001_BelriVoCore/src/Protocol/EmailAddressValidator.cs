/*
 * Checks e-mail addresses and domains against a length limit and an anchored regular expression
 * built from local-part and domain fragments. ValidateDomain reuses the full-address pattern by
 * prefixing a one-character local part. Normalize always throws.
 */
using System.Text.RegularExpressions;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// mailAddressを検証するクラス
    /// </summary>
    public class EmailAddressValidator : IAddressValidator
    {
        /// <summary>
        /// アドレスの最大バイト数を取得する
        /// </summary>
        public int MaxAddressBytes { get; }

        private const string Atom = "[a-zA-Z0-9_!#\\$\\%&'*+/=?\\^`{\\|}~-]+";
        /// <summary>
        /// The local part may begin or end with dots and may contain runs of dots between atoms;
        /// for example, .a..b. is accepted.
        /// </summary>
        private const string Local = "\\.*[a-zA-Z0-9_!#\\$\\%&'*+/=?\\^`{\\|}~-]+(\\.+[a-zA-Z0-9_!#\\$\\%&'*+/=?\\^`{\\|}~-]+)*\\.*";
        private const string Domain = "[a-zA-Z0-9_!#\\$\\%&'*+/=?\\^`{\\|}~-]+(\\.[a-zA-Z0-9_!#\\$\\%&'*+/=?\\^`{\\|}~-]+)*";
        private const string IpDomain = "\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\]";
        private const string AddrSpec = "^" + Local + "@(" + Domain + "|" + IpDomain + ")$";
        private static readonly Regex AddressRegex = new Regex(AddrSpec, RegexOptions.IgnoreCase);

        /// <summary>
        /// コンストラクタ
        /// 初期値のMaxAdressは256
        /// </summary>
        /// <param name="maxAddressBytes">最大文字数</param>
        public EmailAddressValidator(int maxAddressBytes = 256)
        {
            MaxAddressBytes = maxAddressBytes;
        }

        public AddressValidatedResult ValidateAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return AddressValidatedResult.Blank;
            }

            // Length counts the UTF-16 characters of the string, and an address of exactly
            // MaxAddressBytes characters passes.
            if (address.Length > MaxAddressBytes)
            {
                return AddressValidatedResult.OverMaxLength;
            }

            if (!address.Contains("@") || !AddressRegex.IsMatch(address))
            {
                return AddressValidatedResult.MisMatchAddressPattern;
            }

            return AddressValidatedResult.Valid;
        }

        /// <inheritdoc />
        public AddressValidatedResult ValidateDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return AddressValidatedResult.Blank;
            }

            var temp = "l" + domain;

            if (temp.Length > MaxAddressBytes + 1)
            {
                return AddressValidatedResult.OverMaxLength;
            }

            // A domain without the leading @, such as example.com, fails here even if its text is
            // otherwise well formed.
            if (!domain.StartsWith("@", System.StringComparison.Ordinal) || !AddressRegex.IsMatch(temp))
            {
                return AddressValidatedResult.MisMatchDomainPattern;
            }

            return AddressValidatedResult.Valid;
        }

        public string Normalize(string address)
        {
            throw new System.NotSupportedException("Normalize function is not supported in this version");
        }
    }
}
