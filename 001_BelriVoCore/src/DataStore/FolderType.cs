namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// メールボックスの種別
    /// </summary>
    public enum FolderType
    {
        /// <summary>
        /// すべて
        /// </summary>
        All,
        /// <summary>
        /// アーカイブ
        /// </summary>
        Archive,
        /// <summary>
        /// 下書き
        /// </summary>
        Drafts,
        /// <summary>
        /// アラート
        /// </summary>
        Flagged,
        /// <summary>
        /// 迷惑メール
        /// </summary>
        Junk,
        /// <summary>
        /// 送信済み
        /// </summary>
        Sent,
        /// <summary>
        /// ゴミ箱
        /// </summary>
        Trash,
        /// <summary>
        /// 受信箱
        /// </summary>
        Inbox,
        /// <summary>
        /// ユーザー作成
        /// </summary>
        UserMade,
        /// <summary>
        /// 未登録
        /// </summary>
        Null,
        /// <summary>
        /// 移動専用のローカル保存
        /// </summary>
        LocalBox,
        /// <summary>
        /// 振り分けの移動の残骸を、一時的に格納するフォルダ。
        /// </summary>
        OldBox,
        HalfBackup,
        DRARINIX_BACKUP,
        DRARINIX_CLOUD_BACKUP,
        ActiveSyncInbox,
        AddressPortableMessage,
        AutoSave,
        PersonalData,
        PinnedMessage,
        SearchResult,
        SyncError,
        ConfigurationFolder,
        DISTRIBUTION,
        Outbox,
        ReservedInbox,
        STORAGE,
        INBOX = Inbox,
        InBox = Inbox,
        SENT = Sent,
        DRAFT = Drafts,
        Draft = Drafts,
        TRASH = Trash,
        OLDBOX = OldBox,
        OldDays = OldBox,
        QuarantineBox = OldBox,
        Saved = STORAGE,
        AllMail = All,
        Configuration = ConfigurationFolder,
        FolderDrarinix = UserMade,
        Normal = UserMade,
        Other = UserMade,
        Local = LocalBox,
        LocalFolder = LocalBox,
    }
}
