using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore
{
    /// <summary>
    /// Persisted state that decides when the update notice dialog or notification is shown again.
    /// Every value is nullable, so null means the value was never stored and must not be read as
    /// false or zero.
    /// </summary>
    public interface IUpdateNotificationSettingsContainer
    {
        /// <summary>
        /// ダイアログを最後に表示した日時を取得
        /// </summary>
        long? DateWhenDialogWasLastDisplayed { get; }

        /// <summary>
        /// Notificationによる通知が行われたかどうかを取得
        /// </summary>
        bool? IsNotifiedByNotification { get; }

        /// <summary>
        /// ダイアログによる通知が行われたかどうかを取得
        /// </summary>
        bool? IsNotifiedByDialog { get; }

        /// <summary>
        /// OkButtonが押下されたかどうかのフラグを取得
        /// </summary>
        bool? IsOkButtonPressed { get; }

        /// <summary>
        /// 次回からダイアログを表示しないかどうかのフラグを取得
        /// </summary>
        bool? DoNotDisplayDialogFromNextTime { get; }

        /// <summary>
        /// 次回フェッチを実施する日時を取得
        /// </summary>
        long? NextFetchTime { get; }

        /// <summary>
        /// Foreground遷移時にバージョンチェックを実施するかどうかのフラグを取得
        /// </summary>
        bool? ShouldCheckUpdateOnForeground { get; }

        /// <summary>
        /// UpdateNotificationテスト用の設定値が使用されているかどうかのフラグを取得
        /// </summary>
        bool? IsUsedTestingSetting { get; }

        /// <summary>
        /// Base URL shared by the update notice requests.
        /// </summary>
        string CommonUrl { get; }

        /// <summary>
        /// DataStore保存用のUpdateNotificationSettingsContainerデータ作成
        /// </summary>
        UpdateNotificationSettingsContainer ToUpdateNotificationSettingsContainer();
    }
}
