/*
 * Marks a uid as removed in one write transaction. It clears the uid from the server info's
 * pending and fetching slots and flags the matching stored message as removed and read.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class SetUidHasBeenRemovedTask
    {
        private int _accountId { get; }
        private long _uid { get; }
        private string _userId { get; }
        internal SetUidHasBeenRemovedTask(int accountId, long uid, string userId)
        {
            _accountId = accountId;
            _uid = uid;
            _userId = userId;
        }

        internal bool Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realm.BeginWrite())
                {
                    var info = realm.All<ServerInfoObject>().FirstOrDefault();
                    if (info != null)
                    {
                        // Each slot is reset to -1 only if it holds this uid, so other pending
                        // uids are kept; a missing info row is skipped.
                        if (info.UnFetchedUid == _uid)
                        {
                            info.UnFetchedUid = -1;
                        }
                        if (info.FetchingUid == _uid)
                        {
                            info.FetchingUid = -1;
                        }
                    }
                    var message = realm.All<MessageObject>()
                                       .FirstOrDefault(arg => arg.AccountId == _accountId 
                                                           && arg.Uid == _uid
                                                           && arg.UserId == _userId);
                    // Only the first message matching account, uid and user is changed.
                    if (message != null)
                    {
                        message.IsRemoved = true;
                        message.Read = true;
                    }
                    trans.Commit();
                }
            }
            // Returns true even when no info row or message matched.
            return true;
        }
    }
}
