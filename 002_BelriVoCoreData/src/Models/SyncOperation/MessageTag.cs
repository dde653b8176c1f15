/*
 * Links a local message id to its uid text. The uid can be changed later, but the id is fixed at
 * construction.
 */
namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class MessageTag
    {
        public long MessageId { get; }

        public string Uid { get; set; }

        public MessageTag(long messageId, string uid)
        {
            MessageId = messageId;
            Uid       = uid;
        }
    }
}
