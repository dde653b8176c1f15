/*
 * Makes a MessageTag from MessageData by formatting the numeric Uid as text, so Uid -1 becomes the
 * string -1.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public static class MessageTagExtension
    {
        public static MessageTag ToMessageTag(this MessageData self)
        {
            return new MessageTag(self.MessageId, $"{self.Uid}");
        }
    }
}
