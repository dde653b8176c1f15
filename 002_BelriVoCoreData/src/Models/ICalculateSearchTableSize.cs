/*
 * Maintains search-text table size: read it, grow it per message, shrink it by an amount.
 */
namespace BelriVo.Core.Data.Models
{
    interface ICalculateSearchTableSize
    {
        long GetSearchDbSize(SearchTextTableObject table);
        void IncreaseSearchTextSize(MessageObject messageObject);
        void DecreaseSearchTextSize(SearchTextTableObject table, int size);
    }
}
