/*
 * Sets the NeedNotifyShouldReduceMailData flag on the backup-info record within a write
 * transaction and returns the record as data. The row with the newest TargetLastUpdateDate is
 * taken as the record, and an empty one is added when none exist. ExecuteAsync runs the same work
 * on the thread pool.
 */
using System.Threading.Tasks;
using System.Linq;

namespace BelriVo.Core.Data.Models.Tasks
{
    class UpdateBackupNeedNotifyShouldReduceMailDataTask
    {
        private BackupInfoData _data;

        public UpdateBackupNeedNotifyShouldReduceMailDataTask(BackupInfoData data)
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
                    // The whole table is materialised and sorted in memory; an empty table yields
                    // null from FirstOrDefault.
                    var results = realm.All<BackupInfoObject>().ToList().OrderByDescending(arg => arg.TargetLastUpdateDate);
                    BackupInfoObject addobj = results.FirstOrDefault();
                    if (addobj == null)
                    {
                        addobj = new BackupInfoObject();
                        realm.Add(addobj, false);
                    }
                    // Just the flag is copied from the input. The date and other fields are left
                    // as stored, so the choice of record at the next update does not change.
                    addobj.NeedNotifyShouldReduceMailData = _data.NeedNotifyShouldReduceMailData;
                    transaction.Commit();

                    return addobj.ToBackupInfoData();
                }
            }
        }
    }
}
