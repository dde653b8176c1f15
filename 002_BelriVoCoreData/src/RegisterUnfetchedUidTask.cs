/*
 * Records a uid as the single pending unfetched uid in the server info row and returns true only
 * when it was recorded. Inside one write transaction it creates the row with -1 defaults if
 * missing. It then rejects uids already received, already being fetched, already pending, or
 * present as a stored message for the same account and user.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class RegisterUnfetchedUidTask
    {
        private int _accountId { get; }
        private long _uid { get; }
        private string _userId { get; }
        internal RegisterUnfetchedUidTask(int accountId, long uid, string userId)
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
                    if (info == null)
                    {
                        info = new ServerInfoObject();
                        info.FetchingUid = -1;
                        info.UnFetchedUid = -1;
                        info.LatestReceivedUid = -1;
                        info.IsRestMsgOnServer = false;
                        realm.Add(info);
                    }
                    // Example: with LatestReceivedUid 100, a uid of 100 or lower returns false;
                    // uid 101 with no other match is stored as UnFetchedUid.
                    if (info.LatestReceivedUid >= _uid)
                    {
                        return false;
                    }
                    if (info.FetchingUid == _uid)
                    {
                        return false;
                    }
                    if (info.UnFetchedUid == _uid)
                    {
                        return false;
                    }
                    // A stored message with the same account, uid and user also rejects the uid,
                    // even when it is above LatestReceivedUid.
                    if (IsExisting(realm))
                    {
                        return false;
                    }
                    // Only this path calls Commit; every false return leaves the transaction
                    // uncommitted.
                    info.UnFetchedUid = _uid;
                    trans.Commit();
                }
            }
            return true;
        }

        internal bool IsExisting(RealmWrapper realm)
        {
            return realm.All<MessageObject>()
                .Any(arg => 
                    arg.AccountId == _accountId 
                    && arg.Uid == _uid 
                    && arg.UserId == _userId
                );
        }
    }
}
