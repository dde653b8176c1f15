using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// ID generator (simulate AUTOINCREMENT)
    /// </summary>
    [Preserve(AllMembers = true)]
    class CurrentIdObject : RealmObject
    {
        /// <summary>
        /// account ID
        /// </summary>
        [Preserve]
        internal int AccountId { get; set; }

        /// <summary>
        /// Message ID
        /// </summary>
        [Preserve]
        internal long MessageId { get; set; }

        /// <summary>
        /// Folder ID
        /// </summary>
        [Preserve]
        internal long FolderId { get; set; }

        /// <summary>
        /// Filter ID
        /// </summary>
        [Preserve]
        internal int FilterId { get; set; }

        /// <summary>
        /// operation ID
        /// </summary>
        [Preserve]
        internal long SyncOperationId { get; set; }
    }
}
