using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Lets through only the messages whose ids were given.
    /// </summary>
    internal class SearchResultFilterByMessageId : ISearchResultFilter
    {
        private HashSet<long> _messageIds { get; }

        internal SearchResultFilterByMessageId(IEnumerable<long> messageIds)
        {
            _messageIds = new HashSet<long>(messageIds);
        }

        public bool Contains(MessageObject obj)
        {
            return _messageIds.Contains(obj.MessageId);
        }
    }
}
