/*
 * Reports whether any stored message matches the given account id, uid and user id together, using
 * its own realm that is opened and disposed on each call.
 */
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class GetIsExistingUidTask
    {
        private int _accountId { get; }
        private long _uid { get; }
        private string _userId { get; }
        internal GetIsExistingUidTask(int accountId, long uid, string userId)
        {
            _accountId = accountId;
            _uid = uid;
            _userId = userId;
        }

        internal bool Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                // All three fields must match; a message with the same uid under another account
                // or user does not count.
                return realm.All<MessageObject>()
                    .Any(arg => arg.AccountId == _accountId 
                             && arg.Uid == _uid
                             && arg.UserId == _userId);
            }
        }
    }
}
