using System;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace DRARINIX.Models
{
    /// <summary>
    /// 必要な権限の確認を行うページのモデルを表すインターフェースです。
    /// </summary>
    public interface IRequestPermissionsPageModel : IDisposable
    {
        /// <summary>
        /// 全ての確認対象の権限が許可された時に発行されるイベントです。
        /// </summary>
        event Action Accepted;

        /// <summary>
        /// 確認対象の権限のい一つでも許可されなかった時に発行されるイベントです。
        /// </summary>
        event Action Denied;

        /// <summary>
        /// 権限の確認がキャンセルされた時に発行されるイベントです。
        /// </summary>
        event Action Canceled;

        /// <summary>
        /// ページの初期化処理を行います。
        /// </summary>
        /// <param name="permissions">権限へのアクセスを担うインターフェース</param>
        /// <param name="confirmation">確認ダイアログの処理を行う関数</param>
        void Initialize(IPermissions permissions, ShowRequestPermissionConfirmation confirmation);

        /// <summary>
        /// ページの処理を再開します。
        /// </summary>
        void ResumeState();
    }

    /// <summary>
    /// 権限確認時の確認ダイアログを表示するデリゲートです。
    /// </summary>
    /// <param name="title">問い合わせの件名</param>
    /// <param name="message">問い合わせの内容</param>
    /// <param name="accept">肯定ボタンの文面</param>
    /// <param name="cancel">否定ボタンの文面</param>
    /// <returns>肯定ボタンが押下された場合 true</returns>
    public delegate Task<bool> ShowRequestPermissionConfirmation(string title, string message, string accept, string cancel);
}
