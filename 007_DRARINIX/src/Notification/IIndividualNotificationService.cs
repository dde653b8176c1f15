using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRARINIX.Notification
{
    /// <summary>個別メールの通知設定サービスを表すインターフェースです。</summary>
    public interface IIndividualNotificationService
    {
        /// <summary>通知設定を新規で作成します。</summary>
        /// <param name="address">対象のメールアドレス。</param>
        /// <returns>個別メールの通知設定情報のインスタンス。</returns>
        Task<IIndividualNotification> CreateAsync(string address);

        /// <summary>通知設定を削除します。</summary>
        /// <param name="notification">個別メールの通知設定情報のインスタンス。</param>
        Task DeleteAsync(IIndividualNotification notification);

        /// <summary>通知設定のリストを非同期で取得します。</summary>
        /// <returns>個別メールの通知設定情報のインスタンスのリスト。</returns>
        Task<IList<IIndividualNotification>> GetAllSettingsAsync();

        /// <summary>通知設定のリストを取得します。</summary>
        /// <returns>個別メールの通知設定情報のインスタンスのリスト。</returns>
        IList<IIndividualNotification> GetAllSettings();

        /// <summary>
        /// OSのロケールが変更されたら呼ばれる
        /// </summary>
        void OnLocaleChanged();

        /// <summary>
        /// チャンネルがOS上に存在してるか
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// システム通知設定を開く
        /// </summary>
        void OpenSettings(IIndividualNotification notification);
    }
}
