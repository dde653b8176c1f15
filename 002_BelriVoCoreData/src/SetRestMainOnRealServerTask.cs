/*
 * Sets the flag for messages remaining on the server in the single server info row, all in one
 * write transaction. If no row exists, it first creates one with -1 uids and the flag false.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class SetRestMainOnRealServerTask
    {
        private bool HasRest { get; }
        internal SetRestMainOnRealServerTask(bool hasRest)
        {
            HasRest = hasRest;
        }

        internal void Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realm.BeginWrite())
                {
                    var info = realm.All<ServerInfoObject>().FirstOrDefault();
                    if (info == null)
                    {
                        info = new ServerInfoObject();
                        info.FetchingUid = -1;
                        info.UnFetchedUid = -1;
                        info.LatestReceivedUid = -1;
                        info.IsRestMsgOnServer = false;
                        realm.Add(info);
                    }
                    // When the row is new, this overwrites the false default, so after commit the
                    // stored flag always equals HasRest.
                    info.IsRestMsgOnServer = HasRest;
                    trans.Commit();
                }
            }
        }
    }
}
