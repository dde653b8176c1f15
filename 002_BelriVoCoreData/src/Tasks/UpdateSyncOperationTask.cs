/*
 * Replaces the operation strings of existing sync operations, keyed by id, in one write
 * transaction on a worker thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Tasks
{
    internal class UpdateSyncOperationTask
    {
        private Dictionary<long, string> _dic{ get; }

        internal UpdateSyncOperationTask(Dictionary<long, string> dic)
        {
            // The dictionary is copied, so changes the caller makes after construction do not
            // affect the update.
            _dic= new Dictionary<long, string>(dic) ;
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // get realm instance and then begin transaction.
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var realmTransaction = realm.BeginWrite())
                {
                    bool result = false;
                    foreach (var pair in _dic)
                    {
                        var syncOpeObj = realm.Find<SyncOperationObject>(pair.Key);
                        if (syncOpeObj != null)
                        {
                            syncOpeObj.OperationString = pair.Value;
                            // The result is true when at least one id was found; for example, with
                            // entries for ids 1 and 99 where only 1 exists, id 1 is updated and
                            // the task returns true.
                            result = true;
                        }
                    }
                    // The commit runs even when nothing matched, which writes an empty
                    // transaction.
                    realmTransaction.Commit();
                    return result;
                }
            });
        }
    }
}
