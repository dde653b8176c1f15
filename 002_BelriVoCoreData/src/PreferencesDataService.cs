/*
 * Holds an account's stored fields in AccountData and supplies AddressDataComparer, an
 * IEqualityComparer for AddressData. Its flags pick which of the five address fields count, and
 * Equals and GetHashCode test the same flagged fields. HashSet, Dictionary or LINQ Distinct can
 * therefore treat addresses as equal on just those fields.
 */
using System.Collections.Generic;
using Realms.Exceptions;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Data
{
    public class AccountData
    {
        #region Public
        public int AccountId { get; set; }

        public int ProtocolType { get; set; }

        public string AccountName { get; set; }

        public string MailAddress { get; set; }

        public string ReceivePassword { get; set; }

        public string ReceiveUserName { get; set; }

        public int ServiceType { get; set; }

        public string SendServerAddress { get; set; }

        public int SendPort { get; set; }

        public int SendAuthentication { get; set; }

        public string SendOAuth2ServiceType { get; set; }

        public int SendSecurity { get; set; }

        public string SendUserName { get; set; }

        public string SendPassword { get; set; }

        public string ReceiveServerAddress { get; set; }

        public int ReceivePort { get; set; }

        public int ReceiveAuthentication { get; set; }

        public string ReceiveOAuth2ServiceType { get; set; }

        public int ReceiveSecurity { get; set; }

        public long PollingInterval { get; set; }

        public string FolderDelimiter { get; set; }

        public string PushAccountId { get; set; }

        public string DeviceId { get; set; }

        public string ExchangeSyncKey { get; set; }

        public string ExchangePolicyKey { get; set; }

        public int ExchangeFilterType { get; set; }

        public int RemovePeriodDays { get; set; }

        public bool MainPageGroupCollapsed { get; set; }

        public bool UserFolderCollapsed { get; set; }

        public string TelNo { get; set; }
        #endregion Public
    }

    public class AddressDataComparer : IEqualityComparer<AddressData>
    {
        #region Private
        /// <summary>
        /// Fixed at construction and read by both Equals and GetHashCode.
        /// </summary>
        private AddressDataComparerFlags _flags { get; }
        #endregion

        #region Public
        public AddressDataComparer(AddressDataComparerFlags flags)
        {
            _flags = flags;
        }

        public bool Equals(AddressData x, AddressData y)
        {
            // Null on either side, even both, gives false, so a null entry never equals anything,
            // itself included.
            if (x == null || y == null)
            {
                return false;
            }

            // Only flagged fields are compared. With ADDRESS alone, two entries differing just in
            // DisplayName are equal, and with no flags any two non-null entries are equal. Strings
            // compare with ==, which is ordinal and case-sensitive, so "A@x" and "a@x" differ.
            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS_TYPE) &&
                x.AddressType != y.AddressType)
            {
                return false;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.DISPLAY_NAME) &&
                x.DisplayName != y.DisplayName)
            {
                return false;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS) &&
                x.Address != y.Address)
            {
                return false;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS_FORMAT) &&
                x.AddressFormat != y.AddressFormat)
            {
                return false;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.FORMATED_ADDRESS) &&
                x.FormattedAddress != y.FormattedAddress)
            {
                return false;
            }
            return true;
        }

        public int GetHashCode(AddressData obj)
        {
            // XORs the hashes of exactly the fields Equals compares, so entries that are equal
            // hash alike. A null string adds 0, and with no flags every entry hashes to 0.
            int ret = 0;

            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS_TYPE))
            {
                ret ^= obj.AddressType.GetHashCode();
            }
            if (_flags.HasFlag(AddressDataComparerFlags.DISPLAY_NAME))
            {
                ret ^= obj.DisplayName?.GetHashCode() ?? 0;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS))
            {
                ret ^= obj.Address?.GetHashCode() ?? 0;
            }
            if (_flags.HasFlag(AddressDataComparerFlags.ADDRESS_FORMAT))
            {
                ret ^= obj.AddressFormat.GetHashCode();
            }
            if (_flags.HasFlag(AddressDataComparerFlags.FORMATED_ADDRESS))
            {
                ret ^= obj.FormattedAddress?.GetHashCode() ?? 0;
            }

            return ret;

        }
        #endregion
    }
}
