using System;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    /// <summary>
    // IMAP での FLAG 相当。
    // SetOperation による設定結果はメール本体に反映される
    /// </summary>
    [Flags]
    public enum Flags
    {
        /// <summary>
        /// This is a bit set, so for example Seen | Flagged == 5 and None means no flags are set.
        /// </summary>
        None       = 0,
        Seen       = 1 << 0, // 参照済み
        Answered   = 1 << 1, // 返信
        Flagged    = 1 << 2, // フラグ付け
        Deleted    = 1 << 3, // 削除
        Draft      = 1 << 4, // 下書き
        Recent     = 1 << 5, // 最新
        /// <summary>
        /// 1 &lt;&lt; 8 is the highest bit in use; the next flag would be 1 &lt;&lt; 9.
        /// </summary>
        UserDefined = 1 << 6, // ユーザー定義(将来拡張用)
        Forwarded  = 1 << 7, // 転送
        Expunged   = 1 << 8, // 削除済み
    }
}
