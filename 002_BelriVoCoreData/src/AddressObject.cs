using System.Linq;
using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// One address of a message (sender, recipient or reply-to).
    /// </summary>
    [Preserve(AllMembers = true)]
    class AddressObject : RealmObject
    {
        [Preserve]
        internal int AddressType { get; set; }

        [Preserve]
        internal string DisplayName { get; set; }

        [Preserve]
        internal string Address { get; set; }

        [Preserve]
        internal string FormattedAddress { get; set; }

        [Preserve]
        internal int AddressFormat { get; set; }

        /// <summary>
        /// The messages whose From is this record.
        /// </summary>
        [Preserve]
        [Backlink(nameof(MessageObject.From))]
        public IQueryable<MessageObject> FromOwners { get; }

        [Preserve]
        [Backlink(nameof(MessageObject.To))]
        public IQueryable<MessageObject> ToOwners { get; }

        [Preserve]
        [Backlink(nameof(MessageObject.Cc))]
        public IQueryable<MessageObject> CcOwners { get; }

        [Preserve]
        [Backlink(nameof(MessageObject.Bcc))]
        public IQueryable<MessageObject> BccOwners { get; }

        public AddressObject() { }

        internal AddressObject(AddressData data)
        {
            AddressType = data.AddressType;
            DisplayName = data.DisplayName;
            Address = data.Address;
            FormattedAddress = data.FormattedAddress;
            AddressFormat = data.AddressFormat;
        }

        internal AddressData ToAddressData()
        {
            return new AddressData
            {
                AddressType = AddressType,
                DisplayName = DisplayName,
                Address = Address,
                FormattedAddress = FormattedAddress,
                AddressFormat = AddressFormat,
            };
        }
    }
}
