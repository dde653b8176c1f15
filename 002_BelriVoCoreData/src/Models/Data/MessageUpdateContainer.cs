using System.Collections.Generic;
using BelriVo.Core.Data.Models.Tasks;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// The changes staged for one message, applied in order by the update tasks.
    /// </summary>
    public class MessageUpdateContainer
    {
        public long MessageId { get; }

        internal IList<IMessageUpdater> UpdateContainer { get; }

        internal MessageUpdateContainer(long messageId, IList<IMessageUpdater> updateContainer)
        {
            MessageId = messageId;
            UpdateContainer = updateContainer;
        }
    }
}
