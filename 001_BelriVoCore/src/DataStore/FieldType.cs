namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 検索条件で指定できるフィールドの種別
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// 旗アリ状態
        /// </summary>
        IsFlaged,
        IsFlagged = IsFlaged,

        /// <summary>
        /// 未読状態
        /// </summary>
        IsUnread,

        /// <summary>
        /// 添付ファイル付き状態
        /// </summary>
        HasAttach,

        /// <summary>
        /// 複数キーワード
        /// </summary>
        Keyword,

        /// <summary>
        /// 連絡先状態
        /// </summary>
        IsContactsRegistered,

        /// <summary>
        /// 送信元アドレス
        /// </summary>
        FromAddress,

        /// <summary>
        /// 件名
        /// </summary>
        Subject,

        /// <summary>
        /// （ 送信元，送信先などの ）アドレス
        /// </summary>
        Contact,

        /// <summary>
        /// Kind of message.
        /// </summary>
        MessageKind,

        /// <summary>
        /// Whether the message is likely to be read.
        /// </summary>
        LikelyToBeRead,

        /// <summary>
        /// Sender domain. It is used together with InvalidDomain.
        /// </summary>
        Domain,

        /// <summary>
        /// Mail address. It is used together with InvalidMailAddress.
        /// </summary>
        MailAddress,
        ReceiveAccount,
        RAW_SMS_NOTIFICATION_SERVICE,
        RAW_SMS_PHONE_NUMBER,
        RAW_SMS_DATE,
        MailFrom = MailAddress,
        MailSubject = Subject,
    }
}
