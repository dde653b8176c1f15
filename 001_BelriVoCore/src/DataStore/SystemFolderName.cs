namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// システムフォルダのフォルダ名定数クラス
    /// </summary>
    public static class SystemFolderName
    {
        /// <summary>
        /// 受信箱
        /// </summary>
        public const string INBOX = "INBOX";

        /// <summary>
        /// 送信箱
        /// </summary>
        public const string SENT = "SENT";

        /// <summary>
        /// ゴミ箱
        /// </summary>
        public const string TRASH = "TRASH";


        /// <summary>
        /// 下書き
        /// </summary>
        public const string DRAFTS = "DRAFTS";
    }
}
