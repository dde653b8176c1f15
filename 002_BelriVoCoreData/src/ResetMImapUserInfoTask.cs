/*
 * Clears all server info and signal uid rows in one write transaction on a thread-pool task, so
 * later tasks start again from -1 defaults or a null signal uid.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class ResetMImapUserInfoTask
    {
        internal Task ExecuteAsync()
        {
            return Task.Run(() =>
            {
                Execute();
            });
        }

        private void Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realm.BeginWrite())
                {
                    // ToList snapshots the results so that removing items does not change the
                    // sequence being iterated.
                    foreach(var info in realm.All<ServerInfoObject>().ToList())
                    {
                        realm.Remove(info);
                    }
                    foreach(var signal in realm.All<SignalUidObject>().ToList())
                    {
                        realm.Remove(signal);
                    }
                    trans.Commit();
                }
            }
        }
    }
}
