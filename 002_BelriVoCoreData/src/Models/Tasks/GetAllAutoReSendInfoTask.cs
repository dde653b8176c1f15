/*
 * Loads every auto-resend record from the default realm as plain data, ordered with the oldest
 * RegisteredTime first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class GetAllAutoReSendInfoTask
    {
        internal async Task<IList<AutoReSendInfoData>> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal IList<AutoReSendInfoData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                // The first ToList reads the sorted query while the realm is still open, and
                // mapping to data detaches the results from it; an empty store gives an empty
                // list.
                return realm.All<AutoReSendInfoObject>()
                            .OrderBy(arg => arg.RegisteredTime)
                            .ToList()
                            .Select(arg => arg.ToAutoReSendInfoData())
                            .ToList();
            }
        }
    }
}
