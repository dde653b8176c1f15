/*
 * Reads the system info record the same way as the settings read. It opens a Realm instance, takes
 * the first SystemInfoObject and converts it to SystemInfoData while the instance is still open.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class GetSystemInfoDataTask
    {
        internal Task<SystemInfoData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        internal SystemInfoData Execute()
        {
            var realmFactory = new DefaultRealmFactory();

            using (var realm = realmFactory.GetInstance())
            {
                var systemInfoObject = realm.All<SystemInfoObject>().FirstOrDefault();
                // Null means no row has been written yet; UpdateSystemInfoDataTask adds one when
                // it first runs.
                return systemInfoObject?.ToSystemInfoData();
            }
        }
    }
}
