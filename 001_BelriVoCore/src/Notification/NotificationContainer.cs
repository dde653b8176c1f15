using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Notification
{
    /// <summary>
    /// 通知内容を格納するクラス
    /// </summary>
    public class NotificationContainer : INotificationContainer
    {
        /// <see cref="INotificationContainer.NotificationType"/>
        public NotificationType NotificationType { get; set; }
        /// <see cref="INotificationContainer.Account"/>
        public IAccount Account { get; set; }
        /// <see cref="INotificationContainer.Folder"/>
        public IFolder Folder { get; set; }
        /// <see cref="INotificationContainer.Title"/>
        public string Title { get; set; }
        /// <see cref="INotificationContainer.Content"/>
        public string Content { get; set; }
        /// <see cref="INotificationContainer.SubInfo"/>
        public string SubInfo { get; set; }
        /// <see cref="INotificationContainer.Priority"/>
        public NotificationPriority Priority { get; set; }
        /// <see cref="INotificationContainer.IsNotErasable"/>
        public bool IsNotErasable { get; set; }
        /// <see cref="INotificationContainer.MessageId"/>
        public long MessageId { get; set; }
        /// <see cref="INotificationContainer.AutoCancel"/>
        public bool AutoCancel { get; set; } = true;
        /// <see cref="INotificationContainer.HasProgress"/>
        public bool HasProgress { get; set; }
        /// <see cref="INotificationContainer.MaxProgress"/>
        public double MaxProgress { get; set; }
        /// <see cref="INotificationContainer.CurrentProgress"/>
        public double CurrentProgress { get; set; }
        /// <see cref="INotificationContainer.UserInfo"/>
        public Dictionary<string, object> UserInfo { get; set; }
        /// <see cref="INotificationContainer.IsBodyReceiveNotification"/>
        public bool IsBodyReceiveNotification { get; set; }
        /// <see cref="INotificationContainer.ReceivedDate"/>
        public long? ReceivedDate { get; set; }
        /// <see cref="INotificationContainer.FromAddress"/>
        public string FromAddress { get; set; }
        /// <see cref="INotificationContainer.ElapsedTime"/>
        public double ElapsedTime { get; set; }
        /// <summary>
        /// 指定された NotificationType を使用して、<see cref="NotificationContainer"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="notificationType">通知する内容</param>
        public NotificationContainer(NotificationType notificationType)
        {
            // Only the notification type is fixed at construction; every other field stays at its
            // default until set. AutoCancel is the one default that starts true, so callers must
            // opt out of auto cancel explicitly.
            NotificationType = notificationType;
        }
    }
}
