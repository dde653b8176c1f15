/*
 * Stores the signal uid in the first SignalUidObject inside a single write transaction, updating
 * it in place when one exists and adding one otherwise.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class SetSignalUidTask
    {
        private long _signalUid { get; }
        internal SetSignalUidTask(long signalUid)
        {
            _signalUid = signalUid;
        }

        internal void Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realm.BeginWrite())
                {
                    // Updating the first row instead of adding another keeps repeated calls from
                    // creating more rows, so GetSignalUidTask reads the latest value.
                    var signalUidObject = realm.All<SignalUidObject>().FirstOrDefault();
                    if (signalUidObject != null)
                    {
                        signalUidObject.SignalUid = _signalUid;
                    }
                    else
                    {
                        signalUidObject = new SignalUidObject();
                        signalUidObject.SignalUid = _signalUid;
                        realm.Add(signalUidObject, false);
                    }
                    trans.Commit();
                }                
            }
        }
    }
}
