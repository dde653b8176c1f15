/*
 * Fluent builder for a mail-address IAddress: setters fill type, display name and address, and
 * Build fixes the format to MAIL_ADDRESS and derives FormattedAddress.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class MailAddressBuilder
    {
        private AddressData _addressData { get; } = new AddressData();

        public MailAddressBuilder AddressType(AddressType value)
        {
            _addressData.AddressType = AddressTypeUtil.FromAddressType(value);
            return this;
        }

        public MailAddressBuilder DisplayName(string value)
        {
            _addressData.DisplayName = value;
            return this;
        }

        public MailAddressBuilder Address(string value)
        {
            _addressData.Address = value;
            return this;
        }

        public IAddress Build()
        {
            _addressData.AddressFormat = AddressFormatUtil.FromAddressFormat(AddressFormat.MAIL_ADDRESS);
            _addressData.FormattedAddress = _addressData.Address?.ToLower();
            return new LocalAddress(_addressData);
        }
    }
}
