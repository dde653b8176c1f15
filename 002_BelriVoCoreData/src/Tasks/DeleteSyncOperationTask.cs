/*
 * Deletes one queued sync operation by id on a worker thread and reports whether a record with
 * that id existed.
 */
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Tasks
{
    internal class DeleteSyncOperationTask
    {
        private long _id{ get; }

        internal DeleteSyncOperationTask(long id)
        {
            _id = id;
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // get realm instance and then begin transaction.
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var realmTransaction = realm.BeginWrite())
                {
                    var syncOpeObj = realm.Find<SyncOperationObject>(_id);
                    if (syncOpeObj != null)
                    {
                        realm.Remove(syncOpeObj);
                        // Commit runs only when something was removed; otherwise the transaction
                        // is disposed without a commit and nothing is written.
                        realmTransaction.Commit();
                    }
                    return syncOpeObj != null;
                }
            });
        }
    }
}
