using System.Threading;
using System.Threading.Tasks;

using Reactive.Bindings;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.OAuth2;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// アカウント作成画面ページモデルのインターフェース。
    /// </summary>
    public interface IAccountCreatePageModel
    {
        /// <summary>
        /// アカウントマネージャ。
        /// </summary>
        AccountManager AccountManager { get; }

        /// <summary>
        /// 同期動作の設定情報。
        /// </summary>
        ISyncBehavior SyncBehavior { get; }

        /// <summary>
        /// 定義済みのアカウントのグループ。
        /// </summary>
        ReactiveCollection<AccountGroupModel> AccountGroups { get; }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        void Initialize();

        /// <summary>
        /// OAuth2認証。
        /// </summary>
        /// <param name="serviceType">サービスタイプ。</param>
        /// <returns>認証済みのクライアント。</returns>
        Task<(IOAuth2Client, OAuth2LoginResponse, string)> AuthenticateByOAuth2(string serviceType);

        /// <summary>
        /// OAuth2認証でアカウントを登録します。
        /// </summary>
        /// <param name="oAuth2Client">認証済みのクライアント情報。</param>
        /// <param name="loginResult">ログイン情報。</param>
        /// <param name="serviceType">サービスタイプ。</param>
        /// <param name="domain">OAuth2認証プロバイダのドメイン。</param>
        /// <param name="cancellationToken">処理中断用のトークン。</param>
        /// <returns>登録の成否、エラーメッセージ。</returns>
        Task<(bool IsSuccess, string Message)> RegisterAccountByOAuth2(
            IOAuth2Client oAuth2Client,
            OAuth2LoginResponse loginResult,
            string serviceType,
            string domain,
            CancellationToken cancellationToken = new CancellationToken());
    }
}
