using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Automatic re-send state of one message, keyed by the message id.
    /// </summary>
    [Preserve(AllMembers = true)]
    class AutoReSendInfoObject : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        internal long MessageId { get; set; }

        [Preserve]
        internal long RegisteredTime { get; set; }

        [Preserve]
        internal int RetriesNum { get; set; }

        [Preserve]
        internal int JobId { get; set; }

        [Preserve]
        internal int SendType { get; set; }

        [Preserve]
        internal string SequenceNumber { get; set; }

        public AutoReSendInfoObject() { }

        internal AutoReSendInfoData ToAutoReSendInfoData()
        {
            return new AutoReSendInfoData
            {
                MessageId = MessageId,
                RegisteredTime = RegisteredTime,
                RetriesNum = RetriesNum,
                JobId = JobId,
                SendType = SendType,
                SequenceNumber = SequenceNumber,
            };
        }
    }
}
