using System.Threading.Tasks;
using DRARINIX.ImapProvisioning.Models;

namespace DRARINIX.ImapProvisioning
{
    /// <summary>
    /// Imap 設定 API クライアントを表すインターフェースです。
    /// </summary>
    public interface IProvisioningClient
    {
        /// <summary>
        /// メール利用設定取得(POST) 通信処理を実行します。
        /// </summary>
        /// <param name="telNo">ログイン時の電話番号</param>
        /// <returns>メール利用設定レスポンス</returns>
        Task<ProvisioningResponse<SettingResponse>> ExecutePostMailUseSettingAsync(string telNo);

        /// <summary>
        /// メール利用設定取得(GET) 通信処理を実行します。
        /// </summary>
        /// <param name="url">クライアント証明書認証後に渡されるURL</param>
        /// <returns>メール利用設定レスポンス</returns>
        Task<ProvisioningResponse<SettingResponse>> ExecuteGetMailUseSettingAsync(string url);

        /// <summary>
        /// 合体アカウント設定(POST) 通信処理を実行します。
        /// </summary>
        /// <param name="telNo">ログイン時の電話番号</param>
        /// <param name="combiTelNo">合体アカウント設定先の電話番号</param>
        /// <returns>合体アカウント設定レスポンス</returns>
        Task<ProvisioningResponse<CombiSetResponse>> ExecutePostCombiSetAsync(string telNo, string combiTelNo);

        /// <summary>
        /// 合体アカウント設定(GET) 通信処理を実行します。
        /// </summary>
        /// <param name="url">クライアント証明書認証後に渡されるURL</param>
        /// <returns>合体アカウント設定レスポンス</returns>
        Task<ProvisioningResponse<CombiSetResponse>> ExecuteGetCombiSetAsync(string url);

        /// <summary>
        /// 合体アカウント解除(POST) 通信処理を実行します。
        /// </summary>
        /// <param name="telNo">ログイン時の電話番号</param>
        /// <param name="combiTelNo">合体アカウント解除先の電話番号</param>
        /// <returns>合体アカウント解除レスポンス</returns>
        Task<ProvisioningResponse<CombiUnsetResponse>> ExecutePostCombiUnsetAsync(string telNo, string combiTelNo);

        /// <summary>
        /// 合体アカウント解除(GET) 通信処理を実行します。
        /// </summary>
        /// <param name="url">クライアント証明書認証後に渡されるURL</param>
        /// <returns>合体アカウント解除レスポンス</returns>
        Task<ProvisioningResponse<CombiUnsetResponse>> ExecuteGetCombiUnetAsync(string url);
    }
}
