/*
 * Looks up one message by id in a fresh realm and returns its BodyLocation bytes, or null when no
 * message has that id.
 */
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class GetMailBodyLocationTask
    {
        private long MsgId { get; }
        internal GetMailBodyLocationTask(long msgId)
        {
            MsgId = msgId;
        }
        internal byte[] Execute()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                var obj = realm.Find<MessageObject>(MsgId);
                if (obj != null)
                {
                    return obj.BodyLocation;
                }
            }
            return null;
        }
    }
}
