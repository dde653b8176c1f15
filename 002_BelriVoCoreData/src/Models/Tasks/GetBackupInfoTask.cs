/*
 * Returns the backup record with the latest TargetLastUpdateDate from the default realm as data,
 * or null when there is none.
 */
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class GetBackupInfoTask
    {
        internal async Task<BackupInfoData> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal BackupInfoData Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                // ToList loads all records into memory, so the sort runs in LINQ to Objects and
                // not as a Realm query.
                return realm.All<BackupInfoObject>()
                            .ToList()
                            .OrderByDescending(arg => arg.TargetLastUpdateDate)
                            .FirstOrDefault()
                            ?.ToBackupInfoData();
            }
        }
    }
}
