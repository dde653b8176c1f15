using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// Stores folder notification settings and bridges them to the OS. Call IsAvailable before
    /// OpenSettings, because the OS may not support notifications.
    /// </summary>
    public interface IFolderNotificationService
    {
        /// <summary>
        /// フォルダ通知設定を得る
        /// </summary>
        /// <param name="folder">フォルダ</param>
        /// <returns>フォルダ通知設定</returns>
        IFolderNotification Get(IFolder folder);

        /// <summary>
        /// フォルダ通知設定の更新
        /// </summary>
        /// <param name="folder">フォルダ通知設定が更新されているフォルダ</param>
        /// <returns>DB上のフォルダ通知設定</returns>
        Task<IFolderNotification> UpdateAsync(IFolder folder);

        /// <summary>
        /// フォルダ通知設定を作成する
        /// </summary>
        /// <param name="folder">設定値が更新されているフォルダ</param>
        /// <returns>作成したフォルダ通知設定</returns>
        Task<IFolderNotification> CreateAsync(IFolder folder);

        /// <summary>
        /// フォルダ通知設定を削除する
        /// </summary>
        /// <param name="folderId">フォルダ通知設定が存在するフォルダ</param>
        Task DeleteAsync(long folderId);

        /// <summary>
        /// アカウントに属しているフォルダ通知設定を全削除する
        /// </summary>
        /// <param name="account">アカウント</param>
        Task DeleteGroupAsync(IAccount account);

        /// <summary>
        /// カテゴリ情報を更新する
        /// </summary>
        Task OnLocaleChanged();

        /// <summary>
        /// OSの機能として通知が可能か
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// 通知の設定画面を開く
        /// </summary>
        void OpenSettings(IFolderNotification notification);
    }
}
