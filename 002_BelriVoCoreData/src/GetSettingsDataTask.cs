/*
 * Reads the app settings on a worker thread: it opens a Realm instance, takes the first
 * SettingsObject row and converts it to SettingsData before the instance is disposed.
 */
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    internal class GetSettingsDataTask
    {
        internal Task<SettingsData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return Execute();
            });
        }

        internal SettingsData Execute()
        {
            var realmFactory = new Models.DefaultRealmFactory();

            using (var realm = realmFactory.GetInstance())
            {
                var settingsObject = realm.All<SettingsObject>().FirstOrDefault();
                // Returns null when no settings row exists yet; UpdateSettingsDataTask creates the
                // row on its first run.
                return settingsObject?.ToSettingsData();
            }
        }
    }
}
