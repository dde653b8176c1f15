using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Treats two search results as the same when they have the same message id.
    /// </summary>
    internal class SearchResultComparetor : IEqualityComparer<MessageObject>
    {
        public bool Equals(MessageObject x, MessageObject y)
        {
            return x?.MessageId == y?.MessageId;
        }

        public int GetHashCode(MessageObject obj)
        {
            return obj.MessageId.GetHashCode();
        }
    }
}
