/*
 * Wraps a DeviceInformationData record in the IDeviceInformation interface. Its line number and
 * subscriber id are exposed through get-only properties, and ToDeviceInformationData hands back
 * the stored record.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class LocalDeviceInformation : IDeviceInformation
    {
        private readonly DeviceInformationData _data;

        public string Line1Number { get { return _data.Line1Number; } }
        public string SubscriberId { get { return _data.SubscriberId; } }

        public LocalDeviceInformation(DeviceInformationData data)
        {
            _data = data;
        }

        public DeviceInformationData ToDeviceInformationData()
        {
            return _data;
        }
    }
}
