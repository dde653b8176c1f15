/*
 * Fluent builder for a sent-result record. The constructor creates the record keyed by account id
 * and message id. Each setter writes one field and returns the builder for chaining, and Build
 * wraps the record in a LocalSentResultContainer.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Utility;

namespace BelriVo.Core.DataStore
{
    public class SentResultContainerBuilder
    {
        BelriVo.Core.Data.SentResultContainer SentResultContainer { get; }

        public SentResultContainerBuilder(int accountId, long messageId)
        {
            SentResultContainer = new BelriVo.Core.Data.SentResultContainer(accountId, messageId);
        }

        public SentResultContainerBuilder MessageKind(MessageKind messageKind)
        {
            // The enum is converted to the record's stored form before assignment.
            SentResultContainer.MessageKind = messageKind.FromMessageKind();
            return this;
        }

        public SentResultContainerBuilder SentErrorCode(int sentErrorCode)
        {
            SentResultContainer.SentErrorCode = sentErrorCode;
            return this;
        }

        public SentResultContainerBuilder Date(long date)
        {
            SentResultContainer.Date = date;
            return this;
        }

        /// <summary>
        /// Build can be called more than once, and every call passes the same underlying record.
        /// </summary>
        public ISentResultContainer Build()
        {
            return new LocalSentResultContainer(SentResultContainer);
        }
    }
}
