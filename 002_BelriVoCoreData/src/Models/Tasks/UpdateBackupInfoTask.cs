/*
 * Writes TargetLastUpdateDate into the backup-info record inside a write transaction and returns
 * that record as data. The object with the latest TargetLastUpdateDate is treated as the single
 * record, and a new one is created if none exists. ExecuteAsync runs the same work on a
 * thread-pool thread.
 */
using System.Threading.Tasks;
using System.Linq;

namespace BelriVo.Core.Data.Models.Tasks
{
    class UpdateBackupInfoTask
    {
        private BackupInfoData _data;

        public UpdateBackupInfoTask(BackupInfoData data)
        {
            _data = data;
        }

        internal Task<BackupInfoData> ExecuteAsync()
        {
            return Task.Run(()=> Execute());
        }

        internal BackupInfoData Execute()
        {
            if (_data == null)
            {
                return null;
            }

            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                // データ書き込み
                using (var transaction = realm.BeginWrite())
                {
                    // ToList loads every row, so the sort happens in memory. With several rows the
                    // newest date wins; with no rows FirstOrDefault gives null.
                    var results = realm.All<BackupInfoObject>().ToList().OrderByDescending(arg => arg.TargetLastUpdateDate);
                    BackupInfoObject addobj = results.FirstOrDefault();
                    if (addobj == null)
                    {
                        addobj = new BackupInfoObject();
                        realm.Add(addobj, false);
                    }
                    // Only this field changes. Other fields of an existing record are kept, and a
                    // newly created record keeps its defaults.
                    addobj.TargetLastUpdateDate = _data.TargetLastUpdateDate;
                    transaction.Commit();

                    return addobj.ToBackupInfoData();
                }
            }
        }
    }
}
