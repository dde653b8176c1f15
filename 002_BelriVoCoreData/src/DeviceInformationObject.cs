/*
 * Stores a device's line-one number and subscriber ID as a Realm object and copies both strings
 * unchanged into a DeviceInformationData for callers.
 */
using Realms;

namespace BelriVo.Core.Data
{
    [Preserve(AllMembers = true)]
    public class DeviceInformationObject : RealmObject
    {
        [Preserve]
        internal string Line1Number { get; set; }
        [Preserve]
        internal string SubscriberId { get; set; }

        internal DeviceInformationData ToDeviceInformationData()
        {
            return new DeviceInformationData
            {
                Line1Number = Line1Number,
                SubscriberId = SubscriberId,
            };
        }
    }
}
