/*
 * Enumerates seven causes for cancelling a start; CANCEL is 0 and the rest follow in declaration
 * order.
 */
namespace BelriVo.Core.Protocol
{
    public enum StartCancelCause
    {
        CANCEL,
        INVALID_MSGID,
        INVALID_MSG_TYPE,
        BODY_ALREADY_RECEIVED,
        INVALID_ATTACHMENT_INDEX,
        ATTACHMENT_ALREADY_RECEIVED,
        PREPARATION_FAILED,
    }
}
