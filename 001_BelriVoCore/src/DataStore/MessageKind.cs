namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールの種別
    /// </summary>
    public enum MessageKind
    {
        /// <summary>
        /// 受信
        /// </summary>
        RECEIVED = 0,
        /// <summary>
        /// 送信
        /// </summary>
        SENT = 1,
        /// <summary>
        /// 情報
        /// </summary>
        INFO = 2,
        /// <summary>
        /// ドラフト
        /// </summary>
        DRAFT = 3,

        ReceivedMail = RECEIVED,
        SentMail = SENT,
        Mixed = RECEIVED,
        Undownloaded = 4,
        Error,
        Packaged,
        PGPJack,
        v2Conversation,
        Group,
        FreeMail,
        ReceivedOrDraft,
        Received = RECEIVED,
        Sent = SENT,
        Draft = DRAFT,
        Inbox = RECEIVED,
        Generic = RECEIVED,

    }
}
