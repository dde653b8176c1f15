/*
 * Represents one contact mail address as an autocomplete entry. It shows the name with the
 * address, inserts only the address, and matches typed text against the name, the phonetic name or
 * the address.
 */
using System;
using System.Text.RegularExpressions;

namespace BelriVo.Core.Common.AutoComplete
{
    public class ContactAutoCompleteItem : IAutoCompleteItem
    {
        private readonly string _mailDisplayName;
        private readonly string _mailPhoneticName;
        private readonly string _mailAddress;

        public ContactAutoCompleteItem(string mailDisplayName, string mailPhoneticName, string mailAddress)
        {
            this._mailDisplayName = mailDisplayName;
            this._mailPhoneticName = mailPhoneticName;
            this._mailAddress = mailAddress;
        }
        /// <summary>
        /// With a name this returns, for example, Name &lt;addr&gt;. With a null or empty name it
        /// returns only the address.
        /// </summary>
        public string GetDisplayName()
        {
            if (!string.IsNullOrEmpty(_mailDisplayName))
            {
                return _mailDisplayName + " <" + _mailAddress + ">";
            }
            return _mailAddress;
        }

        public string GetInputText()
        {
            return _mailAddress;
        }

        /// <summary>
        /// Equality and hashing use only the displayed text, so the same name and address count
        /// once in a hash set even when phonetic names differ. Any object that is not an entry
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var i = obj as ContactAutoCompleteItem;
            return this.GetDisplayName().Equals(i?.GetDisplayName());
        }

        public override int GetHashCode()
        {
            return this.GetDisplayName().GetHashCode();
        }

        public bool IsMatch(string filterText)
        {
            // Whitespace is stripped from each field but not from the filter, and case is ignored.
            // A field "ab cd" therefore matches "BC" but not "b c".
            var isDisplaynameMatch = !string.IsNullOrEmpty(_mailDisplayName) && Regex.Replace(_mailDisplayName, @"\s+", string.Empty).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            var isMailPhoneticNameMatch = !string.IsNullOrEmpty(_mailPhoneticName) && Regex.Replace(_mailPhoneticName, @"\s+", string.Empty).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            var isMailAddressMatch = !string.IsNullOrEmpty(_mailAddress) && Regex.Replace(_mailAddress, @"\s+", string.Empty).IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
            return isDisplaynameMatch || isMailPhoneticNameMatch || isMailAddressMatch;
        }
    }
}
