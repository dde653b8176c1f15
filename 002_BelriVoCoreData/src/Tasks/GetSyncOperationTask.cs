/*
 * Lists the queued sync operations of one account on a worker thread, sorted by ascending Id, as
 * plain SyncOperationData copies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data.Tasks
{
    internal class GetSyncOperationTask
    {
        private int _accountId{ get; }

        internal GetSyncOperationTask(int accountId)
        {
            _accountId = accountId;
        }

        internal Task<List<SyncOperationData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return realm.All<SyncOperationObject>()
                        .Where(arg => arg.AccountId == _accountId)
                        .OrderBy(arg => arg.Id).ToList()
                        .Select(arg => new SyncOperationData
                        {
                            Id = arg.Id,
                            AccountId = arg.AccountId,
                            OperationString = arg.OperationString
                        }).ToList();
                }
            });
        }
    }
}
