using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Stores the device information in the single record kept for it.
    /// </summary>
    internal class UpdateDeviceInformationTask
    {
        private DeviceInformationContainer _container { get; }

        internal UpdateDeviceInformationTask(DeviceInformationContainer container)
        {
            _container = container;
        }

        internal Task<DeviceInformationData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var obj = realm.All<DeviceInformationObject>().FirstOrDefault();
                    if (obj == null)
                    {
                        obj = realm.Add(new DeviceInformationObject(), false);
                    }
                    obj.Line1Number = _container.Line1Number;
                    obj.SubscriberId = _container.SubscriberId;
                    transaction.Commit();
                    return obj.ToDeviceInformationData();
                }
            });
        }
    }

    /// <summary>
    /// The stored device information, or null when none was stored.
    /// </summary>
    internal class GetDeviceInformationTask
    {
        internal Task<DeviceInformationData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return realm.All<DeviceInformationObject>().FirstOrDefault()?.ToDeviceInformationData();
                }
            });
        }
    }
}
