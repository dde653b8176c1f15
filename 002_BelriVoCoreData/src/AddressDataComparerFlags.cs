/*
 * Bit flags selecting which address attributes a comparison uses; each member is a separate bit,
 * so ADDRESS_TYPE | ADDRESS gives 5.
 */
using System;
using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    using Comparer = System.Collections.Generic.IEqualityComparer<AddressData>;

    /// <summary>
    /// アドレス比較に使用する属性を示す値。
    /// 複数を <![CDATA[|]]> 演算子で組み合わせられる。
    /// </summary>
    [Flags]
    public enum AddressDataComparerFlags
    {
        /// <summary>
        /// Zero selects no attribute.
        /// </summary>
        NONE = 0,
        ADDRESS_TYPE =  1 << 0,
        DISPLAY_NAME =  1 << 1,
        ADDRESS =       1 << 2,
        FORMATED_ADDRESS =   1 << 3,
        ADDRESS_FORMAT = 1 << 4,
    }
}
