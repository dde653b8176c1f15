using BelriVo.Core.Notification;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// OSの通知機構制限を無効化する機能の提供インターフェイス
    /// </summary>
    public interface INotificationLimitationCircumvent
    {
        /// <summary>
        /// 通知ハンドリング
        /// </summary>
        /// <param name="notificationService">通知サービス</param>
        /// <param name="container">通知コンテンツ</param>
        /// <returns>true:OSの通知を利用, false:OSの通知の変わりに即時処理をした</returns>
        bool OnShowNotification(IPlatformNotificationService notificationService, INotificationContainer container);

        /// <summary>
        /// 通知取り消しのハンドリング
        /// </summary>
        void OnCancelNotification(INotificationContainer container);

        /// <summary>
        /// アプリケーション開始処理
        /// </summary>
        Task OnApplicationStarted(IPlatformNotificationService notificationService);
    }
}
