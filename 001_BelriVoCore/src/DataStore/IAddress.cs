/*
 * Contract for one mail address entry: its role, display name, raw and formatted address, and
 * format, convertible to AddressData.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public interface IAddress
    {
        AddressType AddressType { get; }
        string DisplayName { get; }
        string Address { get; }
        string FormattedAddress { get; }
        AddressFormat AddressFormat { get; }

        /// <summary>
        /// DataStore保存用のアドレスデータ作成
        /// </summary>
        AddressData ToAddressData();
    }
}
