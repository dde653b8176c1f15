/*
 * Compares two sequences for equality, treating two nulls as equal and one null as unequal,
 * otherwise comparing element by element in order with default equality, so [1,2] and [2,1]
 * differ.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    static class EnumerableUtil
    {
        internal static bool EnumerableEquals<T>(IEnumerable<T> enumerable1, IEnumerable<T> enumerable2)
        {
            if ((enumerable1 == null) && (enumerable2 == null))
            {
                return true;
            }
            else if ((enumerable1 == null) || (enumerable2 == null))
            {
                return false;
            }
            else
            {
                return enumerable1.SequenceEqual(enumerable2);
            }
        }
    }
}
