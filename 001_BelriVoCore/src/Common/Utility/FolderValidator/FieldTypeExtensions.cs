/*
 * Checks distribution keywords by field type, delegating to the address validator that
 * AddressValidatorFactory returns for the account's protocol.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public static class FieldTypeExtensions
    {
        private static bool IsValidMailAddress(ProtocolType protocolType, string address)
        {
            var result = AddressValidatorFactory.Instance.Get(protocolType).ValidateAddress(address);
            return result == AddressValidatedResult.Valid;
        }

        private static bool IsValidDomain(ProtocolType protocolType, string domain)
        {
            var result = AddressValidatorFactory.Instance.Get(protocolType).ValidateDomain(domain);
            return result == AddressValidatedResult.Valid;
        }

        /// <summary>
        /// Only MailAddress and Domain are checked. Every other field type, such as Subject, is
        /// accepted unconditionally.
        /// </summary>
        public static bool CheckKeyword(this FieldType self, ProtocolType protocolType, string input)
        {
            switch (self)
            {
                case FieldType.MailAddress:
                    return IsValidMailAddress(protocolType, input);
                case FieldType.Domain:
                    return IsValidDomain(protocolType, input);
                default:
                    return true;
            }
        }
    }
}
