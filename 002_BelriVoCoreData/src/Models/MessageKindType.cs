/*
 * Message kinds: received, sent, info, or draft, in that ordinal order.
 */
namespace BelriVo.Core.Data.Models
{
    public enum MessageKindType
    {
        Received,
        Sent,
        Info,
        Draft,
    }

}
