/*
 * Fluent builder for a telephone-number IAddress: setters fill type, display name and address, and
 * Build fixes the format to TEL_NUMBER and derives FormattedAddress.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class TelNumberAddressBuilder
    {
        private AddressData _addressData { get; } = new AddressData();

        public TelNumberAddressBuilder AddressType(AddressType value)
        {
            _addressData.AddressType = AddressTypeUtil.FromAddressType(value);
            return this;
        }

        public TelNumberAddressBuilder DisplayName(string value)
        {
            _addressData.DisplayName = value;
            return this;
        }

        public TelNumberAddressBuilder Address(string value)
        {
            _addressData.Address = value;
            return this;
        }

        public IAddress Build()
        {
            _addressData.AddressFormat = AddressFormatUtil.FromAddressFormat(AddressFormat.TEL_NUMBER);
            // Unlike the mail builder, the number is copied as is, with no case or digit
            // normalisation, and null stays null.
            _addressData.FormattedAddress = _addressData.Address;
            return new LocalAddress(_addressData);
        }
    }
}
