/*
 * Turns a message into the data layer's sync-operation message tag by converting it to message
 * data and delegating to the data-layer extension.
 */
namespace BelriVo.Core.DataStore.SyncOperation
{
    public static class MessageTagExtension
    {
        public static BelriVo.Core.Data.Models.SyncOperation.MessageTag ToMessageTag(this IMessage self)
        {  
            return BelriVo.Core.Data.Models.SyncOperation.MessageTagExtension.ToMessageTag(self.ToMessageData());
        }
    }
}
