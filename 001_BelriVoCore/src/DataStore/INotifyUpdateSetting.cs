using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Stored state of the update prompt and update check for the release now out.
    /// </summary>
    public interface INotifyUpdateSetting
    {
        /// <summary>
        /// 「アップデートを行いますか？」ダイアログを最後に表示した時間
        /// </summary>
        long DateWhenDialogWasLastDisplayed { get; }

        /// <summary>
        /// 今回配信したリリースに対して、「通知でのお知らせ」の表示があったらtrue。
        /// </summary>
        bool IsNotifiedByNotification { get; }

        /// <summary>
        /// 今回配信したリリースに対して、「アップデートを行いますか？」ダイアログを表示したことがあったらtrue。
        /// </summary>
        bool IsNotifiedByDialog { get; }

        /// <summary>
        /// 「はい」ボタンを押したらtrue
        /// </summary>
        bool IsOkButtonPressed { get; }

        /// <summary>
        /// 「次回以降は表示しない」のボックスにチェックが入ったらtrue
        /// </summary>
        bool DoNotDisplayDialogFromNextTime { get; }

        /// <summary>
        /// iOSのBackgroundFetchで次に起動可能となる時間（Unix Time）
        /// </summary>
        long? NextFetchTime { get; }

        /// <summary>
        /// フォアグラウンド起動時にアップデートの確認を行うかどうか
        /// </summary>
        bool ShouldCheckUpdateOnForeground { get; }

        /// <summary>
        /// 任意のリリースでアップデートのテストを行うかどうか
        /// </summary>
        bool IsUsedTestingSetting { get; }

        /// <summary>
        /// Common URL used by the update check.
        /// </summary>
        string CommonUrl { get; }

        /// <summary>
        /// Turns the setting into its plain data form.
        /// </summary>
        NotifyUpdateSettingData ToNotifyUpdateSettingData();
    }
}
