namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Named send types of a resend record, as the notifications compare them.
    /// </summary>
    public static class AutoReSendType
    {
        /// <summary>
        /// The message is to be sent again.
        /// </summary>
        public const SendType Send = SendType.SEND_TYPE_RETRY;
    }
}
