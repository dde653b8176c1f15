using System;
using DRARINIX.Notification;
namespace DRARINIX.Common.Droid.Notification
{
    public class IndividualNotification : IIndividualNotification
    {
        public string Id { get; }
        public string Address { get; }

        /// <summary>
        /// The ID is the address in invariant lowercase, so addresses that differ only in letter
        /// case share one channel.
        /// </summary>
        internal IndividualNotification(string address) : this(address, address.ToLowerInvariant())
        {
        }

        internal IndividualNotification(string address, string id)
        {
            Address = address;
            Id = id;
        }
    }
}
