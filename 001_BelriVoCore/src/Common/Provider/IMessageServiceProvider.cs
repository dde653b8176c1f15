using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Provider
{
    /// <summary>
    /// 各種データプロパイダのメッセージ送受信サービスを生成するためのリゾルバーインターフェース
    /// </summary>
    public interface IMessageServiceProvider
    {
        /// <summary>
        /// メールアドレスを登録する
        /// </summary>
        /// <param name="mailAddress">メールアドレス</param>
        IMessageServiceProvider MailAddress(string mailAddress);

        /// <summary>
        /// パスワードを登録する
        /// </summary>
        /// <param name="password">パスワード</param>
        IMessageServiceProvider Password(string password);

        /// <summary>
        /// リフレッシュトークンを登録する
        /// </summary>
        /// <param name="refreshToken">リフレッシュトークン</param>
        IMessageServiceProvider RefreshToken(string refreshToken);

        /// <summary>
        /// 認証方式を登録する
        /// </summary>
        /// <param name="authenticationType">認証方式</param>
        IMessageServiceProvider AuthenticationType(AccountAuthenticationType authenticationType);

        /// <summary>
        /// OAuth2のサービスタイプを登録する
        /// </summary>
        /// <param name="serviceType">OAuth2のサービスタイプ</param>
        IMessageServiceProvider OAuth2ServiceType(string serviceType);

        /// <summary>
        /// アカウント情報を生成する
        /// </summary>
        IAccount CreateAccount();
    }
}
