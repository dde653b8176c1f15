namespace DRARINIX.ImapProvisioning
{
    /// <summary>
    /// IMAP 設定時のサーバ設定情報の操作を行うインターフェースです。
    /// </summary>
    public interface IServerConfigurationUtil
    {
        /// <summary>
        /// User-Agent StringからHTTP通信用のUser-Agentを生成します。
        /// </summary>
        string GenerateUserAgent();
    }
}
