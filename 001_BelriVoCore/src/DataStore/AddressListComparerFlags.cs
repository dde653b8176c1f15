using System;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 送信先リスト比較用クラスBelriVoAddressListComparerにて指定可能なフラグ
    /// </summary>
    [Flags]
    public enum AddressListComparerFlags
    {
        /// <summary>
        /// アドレス種別
        /// </summary>
        ADDRESS_TYPE = 0x01,

        /// <summary>
        /// 表示名
        /// </summary>
        DISPLAY_NAME = 0x02,

        /// <summary>
        /// アドレス
        /// </summary>
        ADDRESS = 0x04,

        /// <summary>
        /// 整形済みアドレス
        /// </summary>
        FORMATED_ADDRESS = 0x08,

        /// <summary>
        /// アドレスの種別（ MAIL のみ区別している）
        /// </summary>
        ADDRESS_FORMAT = 0x10
    }
}
