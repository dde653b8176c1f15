/*
 * Reads every stored profile-icon record from the default realm and returns them as plain data,
 * with ExecuteAsync doing this on a worker thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class GetDefinedProfileIconListTask
    {
        internal async Task<IList<DefinedProfileIconData>> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal IList<DefinedProfileIconData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                // The data list is built before the realm is disposed, so callers can use it after
                // the instance closes; no ordering is applied.
                return realm
                        .All<DefinedProfileIconObject>()
                        .ToList()
                        .Select(m => m.ToDefinedProfileIconData())
                        .ToList();
            }
        }
    }
}
