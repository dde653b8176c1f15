namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールの種類
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 通常メール
        /// </summary>
        NORMAL  = 0,
        /// <summary>
        /// リモート
        /// </summary>
        REMOTE  = 1,
        /// <summary>
        /// 転送メール
        /// </summary>
        FORWARD = 2,
        FreeMailReply = 3,
        Normal = NORMAL,
        FreeMailOriginal = REMOTE,
    }
}
