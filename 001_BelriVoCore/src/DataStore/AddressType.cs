namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールにおけるアドレスの種別を表す
    /// </summary>
    public enum AddressType
    {
        /// <summary>
        /// 送信元アドレス
        /// </summary>
        FROM,
        /// <summary>
        /// 送信先アドレス
        /// </summary>
        TO,
        /// <summary>
        /// CCアドレス
        /// </summary>
        CC,
        /// <summary>
        /// BCCアドレス
        /// </summary>
        BCC,
        /// <summary>
        /// 返信先アドレス
        /// </summary>
        REPLY_TO,
        From = FROM,
        To = TO,
        Tos = TO,
        Cc = CC,
        Bcc = BCC,
        ReplyTo = REPLY_TO,
    }
}
