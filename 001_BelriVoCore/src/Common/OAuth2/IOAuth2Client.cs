using System;
using System.Threading.Tasks;

using Xamarin.Auth;

namespace BelriVo.Core.Common.OAuth2
{
    using Account = Xamarin.Auth.Account;
    /// <summary>
    /// OAuth2 クライアントインタフェース
    /// </summary>
    public interface IOAuth2Client : IDisposable
    {
        /// <summary>
        /// サービス名
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// サービス表示名
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// ユーザ情報URL
        /// </summary>
        Uri UserInfoUri { get; }

        /// <summary>
        /// クライアントID
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// スコープ
        /// </summary>
        string Scope { get; }

        /// <summary>
        /// 認証
        /// </summary>
        Task<OAuth2LoginResponse> LoginAsync();

        /// <summary>
        /// リフレッシュトークンでアクセストークンを取得する
        /// </summary>
        /// <param name="refreshToken">リフレッシュトークン</param>
        /// <returns>アクセストークンと有効期限のタプル</returns>
        Task<(string accessToken, DateTime expiresIn)> RequestAccessTokenFromRefreshTokenAsync(string refreshToken);

        /// <summary>
        /// ユーザ情報取得リクエストタスク
        /// </summary>
        /// <param name="userInfoUri">ユーザ情報URL</param>
        /// <param name="account">アカウント情報</param>
        Task<OAuth2UserInfoResponse> RequestUserInfoAsyncTask(Uri userInfoUri, Account account);
    }
}
