namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// OAuth2 クライアントファクトリクラスのインタフェース
    /// </summary>
    public interface IOAuth2ClientFactory
    {
        /// <summary>
        /// サービスのインスタンスを取得する
        /// </summary>
        /// <returns>OAuth2 client object.</returns>
        IOAuth2Client GetNewInstance();
    }
}
