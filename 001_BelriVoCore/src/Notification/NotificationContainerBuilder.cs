/*
 * Fluent builder around a single NotificationContainer that is created in the constructor. Each
 * setter assigns one property and returns the same builder, so calls can be chained. Build returns
 * that same container instance every time rather than a new one, so setters called after Build
 * also change containers that were already returned. Because of this, a caller that keeps the
 * builder can update fields and call Build again to get the current state.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Notification
{
    /// <summary>
    /// NotificationContainerの生成クラス
    /// </summary>
    public class NotificationContainerBuilder
    {
        /// <summary>
        /// NotificationContainerのGetter
        /// </summary>
        private NotificationContainer Container { get; }

        /// <summary>
        /// 指定された NotificationType を使用して、<see cref="NotificationContainerBuilder"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="notificationType">通知する内容</param>
        public NotificationContainerBuilder(NotificationType notificationType)
        {
            // The notification type is fixed here; no setter can change it later.
            Container = new NotificationContainer(notificationType);
        }
        #region パブリック メソッド
        /// <summary>
        /// AccountをNotificationContainerにセットする
        /// </summary>
        /// <param name="account">アカウント情報</param>
        /// <returns></returns>
        public NotificationContainerBuilder Account(IAccount account)
        {
            // Each setter stores its value without checking it, so null and repeated calls are
            // accepted, and the last call wins.
            Container.Account = account;
            // Returning this is what allows chained calls such as new
            // NotificationContainerBuilder(t).Account(a).Title(s).
            return this;
        }

        /// <summary>
        /// FolderをNotificationContainerにセットする
        /// </summary>
        /// <param name="folder">フォルダ情報</param>
        /// <returns></returns>
        public NotificationContainerBuilder Folder(IFolder folder)
        {
            // The folder is stored as given; null clears any earlier value.
            Container.Folder = folder;
            return this;
        }

        /// <summary>
        /// TitleをNotificationContainerにセットする
        /// </summary>
        /// <param name="title">通知で表示する内容(タイトル)</param>
        /// <returns></returns>
        public NotificationContainerBuilder Title(string title)
        {
            // The title is stored as given, and null is accepted.
            Container.Title = title;
            return this;
        }

        /// <summary>
        /// ContentをNotificationContainerにセットする
        /// </summary>
        /// <param name="content">通知で表示する内容(メッセージ本体)</param>
        /// <returns></returns>
        public NotificationContainerBuilder Content(string content)
        {
            // ProgressNotification calls this repeatedly to replace the content with the
            // elapsed-time text.
            Container.Content = content;
            return this;
        }

        /// <summary>
        /// SubInfoをNotificationContainerにセットする
        /// </summary>
        /// <param name="subInfo">通知で表示するサブ部分の内容(アドレス等)</param>
        /// <returns></returns>
        public NotificationContainerBuilder SubInfo(string subInfo)
        {
            // The value is stored as given and is not checked.
            Container.SubInfo = subInfo;
            return this;
        }

        /// <summary>
        /// PriorityをNotificationContainerにセットする
        /// </summary>
        /// <param name="priority">通知する優先度</param>
        /// <returns></returns>
        public NotificationContainerBuilder Priority(NotificationPriority priority)
        {
            // The priority is stored as given and is not checked.
            Container.Priority = priority;
            return this;
        }

        /// <summary>
        /// IsNotErasableをNotificationContainerにセットする
        /// </summary>
        /// <param name="isNotErasable">通知を消去可能にするかどうか</param>
        /// <returns></returns>
        public NotificationContainerBuilder IsNotErasable(bool isNotErasable)
        {
            // The flag is stored as given.
            Container.IsNotErasable = isNotErasable;
            return this;
        }

        /// <summary>
        /// 通知したメッセージのIDをNotificationContainerにセットする
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        /// <returns></returns>
        public NotificationContainerBuilder MessageId(long messageId)
        {
            // The message id is stored as given, and 0 is accepted.
            Container.MessageId = messageId;
            return this;
        }

        /// <summary>
        /// 通知の自動キャンセルを指定する
        /// </summary>
        /// <param name="autoCancel">通知の自動キャンセルするかどうか</param>
        /// <returns></returns>
        public NotificationContainerBuilder AutoCancel(bool autoCancel)
        {
            // The container already defaults AutoCancel to true, so this call is only needed to
            // turn it off.
            Container.AutoCancel = autoCancel;
            return this;
        }

        /// <summary>
        /// HasProgressをNotificationContainerにセットする
        /// </summary>
        /// <param name="hasProgress">プログレスを保持するかどうか</param>
        /// <returns></returns>
        public NotificationContainerBuilder HasProgress(bool hasProgress)
        {
            // ProgressNotification sets this to true in its constructor.
            Container.HasProgress = hasProgress;
            return this;
        }

        /// <summary>
        /// MaxProgressをNotificationContainerにセットする
        /// </summary>
        /// <param name="maxProgress">最大progress値</param>
        /// <returns></returns>
        public NotificationContainerBuilder MaxProgress(double maxProgress)
        {
            // No check is made here that the maximum is non-negative or at least the current
            // value; ProgressNotification does its own range handling.
            Container.MaxProgress = maxProgress;
            return this;
        }

        /// <summary>
        /// CurrentProgressをNotificationContainerにセットする
        /// </summary>
        /// <param name="currentProgress">現在progress値</param>
        /// <returns></returns>
        public NotificationContainerBuilder CurrentProgress(double currentProgress)
        {
            // The value is stored as given; clamping to the maximum happens in
            // ProgressNotification.UpdateContent.
            Container.CurrentProgress = currentProgress;
            return this;
        }

        /// <summary>
        /// UserInfoをNotificationContainerにセットする
        /// </summary>
        /// <param name="userInfo">任意データを格納してある辞書</param>
        /// <returns></returns>
        public NotificationContainerBuilder UserInfo(Dictionary<string, object> userInfo)
        {
            // The dictionary reference is stored, so later changes to that dictionary show through
            // the container.
            Container.UserInfo = userInfo;
            return this;
        }

        /// <summary>
        /// IsBodyReceiveNotificationをNotificationContainerにセットする
        /// </summary>
        /// <param name="isBodyReceiveNotification">本文取得の通知かどうか</param>
        /// <returns></returns>
        public NotificationContainerBuilder IsBodyReceiveNotification(bool isBodyReceiveNotification)
        {
            // The flag is stored as given.
            Container.IsBodyReceiveNotification = isBodyReceiveNotification;
            return this;
        }

        /// <summary>
        /// ReceivedDateをNotificationContainerにセットする
        /// </summary>
        /// <param name="receivedDate">受信日時</param>
        /// <returns></returns>
        public NotificationContainerBuilder ReceivedDate(long? receivedDate)
        {
            // A null value clears the received date.
            Container.ReceivedDate = receivedDate;
            return this;
        }

        /// <summary>
        /// FromAddressをNotificationContainerにセットする
        /// </summary>
        /// <param name="address">送信元アドレス</param>
        /// <returns></returns>
        public NotificationContainerBuilder FromAddress(string address)
        {
            // The address is stored as given.
            Container.FromAddress = address;
            return this;
        }

        /// <summary>
        /// ElapsedTime をNotificationContainerにセットする
        /// </summary>
        /// <param name="time">経過時間</param>
        /// <returns></returns>
        public NotificationContainerBuilder ElapsedTime(double time)
        {
            // ProgressNotification.InitContent reads this value back to backdate its start time.
            Container.ElapsedTime = time;
            return this;
        }

        /// <summary>
        /// NotificationContainerBuilderで作ったNotificationContainerを返す
        /// </summary>
        /// <returns></returns>
        public INotificationContainer Build()
        {
            // The return is typed as the interface, but it is the same mutable container held by
            // this builder.
            return Container;
        }
        #endregion
    }
}
