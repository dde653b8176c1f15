namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Model of Background Sync File.
    /// </summary>
    public interface ISyncData
    {
        /// <summary>
        /// Id of the message in the local store.
        /// </summary>
        long MessageId { get; }
        /// <summary>
        /// IMAP uid of the message.
        /// </summary>
        long Uid { get; }
        /// <summary>
        /// True when the whole body has been received.
        /// </summary>
        bool IsBodyReceived { get; }
        /// <summary>
        /// True when every attachment has been received.
        /// </summary>
        bool IsAllAttachmentReceived { get; }
    }
}
