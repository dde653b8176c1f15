/*
 * Inserts a new SyncOperationObject with the next id from DatabaseManager; AddSyncOperationTask
 * calls it inside an open write transaction and commits afterwards.
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Tasks
{
    internal static class SyncOperationUtil
    {
        internal static void AddSyncOperation(RealmWrapper realm, int accountId, string operationString)
        {
            var syncOpeObj = new SyncOperationObject
            {
                Id = DatabaseManager.GetNextSyncOperationId(realm),
                AccountId = accountId,
                OperationString = operationString,
            };
            realm.Add(syncOpeObj, false);
        }
    }
}
