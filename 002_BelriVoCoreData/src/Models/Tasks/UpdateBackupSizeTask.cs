/*
 * Stores BackupSize on the backup-info record in a write transaction and returns the record as
 * data. The newest row by TargetLastUpdateDate is used, and a blank record is created when the
 * table is empty. ExecuteAsync runs the same work on a pool thread.
 */
using System.Threading.Tasks;
using System.Linq;

namespace BelriVo.Core.Data.Models.Tasks
{
    class UpdateBackupSizeTask
    {
        private BackupInfoData _data;

        public UpdateBackupSizeTask(BackupInfoData data)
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
                    // All rows are loaded and ordered in memory, and the newest date comes first.
                    var results = realm.All<BackupInfoObject>().ToList().OrderByDescending(arg => arg.TargetLastUpdateDate);
                    BackupInfoObject addobj = results.FirstOrDefault();
                    if (addobj == null)
                    {
                        addobj = new BackupInfoObject();
                        realm.Add(addobj, false);
                    }
                    // Only the size is overwritten. If Commit is never reached, disposing the
                    // transaction rolls back this change and any newly added record.
                    addobj.BackupSize = _data.BackupSize;
                    transaction.Commit();

                    return addobj.ToBackupInfoData();
                }
            }
        }
    }
}
