using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Provider
{
    /// <summary>
    /// メッセージサービスのプロバイダをドメインから解決するリゾルバー機構
    /// </summary>
    public interface IMessageServiceProviderResolver
    {
        /// <summary>
        /// プロバイダを解決するリゾルバー
        /// </summary>
        /// <param name="domain">ドメイン</param>
        /// <param name="protocolType">プロトコル</param>
        IMessageServiceProvider Resolve(string domain, ProtocolType protocolType = ProtocolType.IMAP_SMTP);
    }
}
