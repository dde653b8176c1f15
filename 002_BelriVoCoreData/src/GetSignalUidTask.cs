/*
 * Reads the signal uid from the first stored SignalUidObject and returns null when none is stored;
 * SetSignalUidTask writes to that same first row.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class GetSignalUidTask
    {
        internal long? Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                return realm.All<SignalUidObject>()
                            .FirstOrDefault()
                            ?.SignalUid;                             
            }
        }
    }
}
