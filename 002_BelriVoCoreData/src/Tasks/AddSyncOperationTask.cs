/*
 * Queues one sync operation for an account on a worker thread. It opens a Realm instance, adds the
 * record through SyncOperationUtil inside one write transaction and commits it, and the task
 * resolves to true once committed, or faults if any step throws.
 */
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Tasks
{
    internal class AddSyncOperationTask
    {
        private readonly int _accountId;
        private readonly string _operationString;

        internal AddSyncOperationTask(int accountId, string operation)
        {
            _accountId = accountId;
            _operationString = operation;
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // get realm instance and then begin transaction.
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var realmTransaction = realm.BeginWrite())
                {
                    // The next id is taken inside the same transaction that adds the record, so
                    // allocation and insert commit together.
                    SyncOperationUtil.AddSyncOperation(realm, _accountId, _operationString);
                    realmTransaction.Commit();
                }

                return true;
            });
        }
    }
}
