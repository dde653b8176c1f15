using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Unread message count of one filter, read straight through from its record.
    /// </summary>
    public class FilterMessageCount : IFilterMessageCount
    {
        private Data.FilterMessageData _data { get; }

        public FilterMessageCount(Data.FilterMessageData data)
        {
            _data = data;
        }

        public int FilterId => _data.FilterId;

        public int UnreadCount => _data.UnreadCount;
    }
}
