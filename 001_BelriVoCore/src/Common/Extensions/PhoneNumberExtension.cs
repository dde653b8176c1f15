/*
 * Normalises phone number strings with libphonenumber: each number is parsed against a region code
 * and returned in E.164, national or international form, and the input is returned unchanged when
 * parsing fails.
 */
using System;
using PhoneNumbers;

namespace BelriVo.Core.Common.Extensions
{
    public static class PhoneNumberExtension
    {
        private const string LogTag = nameof(PhoneNumberExtension); 

        public static string ToE164Number(this string number, string countryCode)
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            var phoneNumber = ConvertToPhoneNumber(phoneNumberUtil, number, countryCode);
            if (phoneNumber == null)
                return number;
            // E.164 gives a plus sign and digits only, with no spaces or punctuation.
            return phoneNumberUtil.Format(phoneNumber, PhoneNumberFormat.E164);
        }

        public static string ToNationalNumber(this string number, string countryCode)
        {
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            var phoneNumber = ConvertToPhoneNumber(phoneNumberUtil, number, countryCode);
            if (phoneNumber == null)
                return number;
            // National form is used when the parsed number's region matches the given code,
            // ignoring case, and international form otherwise. For example, with region "jp", a
            // number parsed as Japanese is shown in national form, while one with a +1 prefix,
            // which maps to US, is shown in international form.
            var format =
                string.Equals(phoneNumberUtil.GetRegionCodeForCountryCode(phoneNumber.CountryCode),
                              countryCode, StringComparison.OrdinalIgnoreCase)
                    ? PhoneNumberFormat.NATIONAL
                    : PhoneNumberFormat.INTERNATIONAL;
            return phoneNumberUtil.Format(phoneNumber, format);
        }

        /// <summary>
        /// The region code is upper-cased before parsing. Any exception, including one from a null
        /// countryCode or an unparsable number, gives null, so the callers fall back to the raw
        /// input.
        /// </summary>
        internal static PhoneNumber ConvertToPhoneNumber(PhoneNumberUtil util, string number, string countryCode)
        {
            try
            {
                return util.Parse(number, countryCode.ToUpper());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
