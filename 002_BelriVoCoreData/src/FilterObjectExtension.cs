/*
 * Decides whether a stored filter reacts to any of the given update reasons. It turns the filter's
 * operate condition into condition data, builds a search operate condition from it with empty
 * arrays and a default result filter, and returns that condition's own IsRelatedFilter answer.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    internal static class FilterObjectExtension
    {
        internal static bool IsRelatedFilter(this FilterObject self, HashSet<FilterUpdateReason> reasons)
        {
            // A filter with no OperateCondition yields a null container, which is passed on to the
            // builder as is.
            var operateConditionContainer = self.OperateCondition?.ToOperateConditionData();
            var searchResultFilter = new DefaultSearchResultFilter();
            var operateCondition = RealmSearchOperateConditionBuilder.NewOperateCondition(
                operateConditionContainer, new string[] { }, new string[] { }, searchResultFilter, new long[] { }
            );

            return operateCondition.IsRelatedFilter(reasons);
        }
    }
}
