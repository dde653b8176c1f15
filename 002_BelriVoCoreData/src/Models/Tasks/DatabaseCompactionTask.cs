/*
 * Forces a compaction of the default Realm database on a worker thread and reports success as
 * true, turning any exception into false.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class DatabaseCompactionTask
    {
        internal async Task<bool> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal bool Execute()
        {
            try
            {
                new DefaultRealmFactory().ForceCompaction(0L);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
