/*
 * Holds the persisted state of app-update prompting as a Realm object: when the prompt dialog was
 * last shown, through which channels the user has been prompted, whether they pressed the store
 * button or opted out, when to fetch next, and the shared store URL. The constructor taking
 * NotifyUpdateSettingData and ToNotifyUpdateSettingData copy the same nine values in opposite
 * directions. A property added here must be added to both of them to survive a round trip.
 */
using Realms;

namespace BelriVo.Core.Data
{
  /// <summary>
  /// Keeps all members from being removed by linker trimming, so Realm can still find these
  /// persisted properties.
  /// </summary>
  [Preserve(AllMembers = true)]
  public class NotifyUpdateSettingObject : RealmObject
  {
    /// <summary>
    /// 最後にダイアログ表示した日
    /// </summary>
    [Preserve]
    public long DateWhenDialogWasLastDisplayed { get; set; }
    /// <summary>
    /// 通知経由でアプリ更新を促されたことがあるか
    /// </summary>
    [Preserve]
    public bool IsNotifiedByNotification { get; set; }
    /// <summary>
    /// ダイアログ経由でアプリ更新を促されたことがあるか
    /// </summary>
    [Preserve]
    public bool IsNotifiedByDialog { get; set; }
    /// <summary>
    /// アプリストアへのボタンを押したかどうか
    /// </summary>
    [Preserve]
    public bool IsOkButtonPressed { get; set; }
    /// <summary>
    /// 次回から表示しない設定
    /// </summary>
    [Preserve]
    public bool DoNotDisplayDialogFromNextTime { get; set; }
    /// <summary>
    /// 次回取得間隔取得に取得する時間
    /// </summary>
    [Preserve]
    public long? NextFetchTime { get; set; }
    /// <summary>
    /// フォアグラウンド移行時にバージョンチェックする
    /// </summary>
    [Preserve]
    public bool ShouldCheckUpdateOnForeground { get; set; }
    /// <summary>
    /// テスト用に書き換えた設定の場合はTrueを指定する
    /// </summary>
    [Preserve]
    public bool IsUsedTestingSetting { get; set; }
    /// <summary>
    /// アプリストアへのURL共通部分
    /// </summary>
    [Preserve]
    public string CommonUrl { get; set; }

    /// <summary>
    /// Realm needs a public parameterless constructor to create instances when reading stored
    /// records.
    /// </summary>
    [Preserve]
    public NotifyUpdateSettingObject()
    {
    }

    /// <summary>
    /// Copies each value from data as it is, including a null NextFetchTime; a null data throws on
    /// the first property read.
    /// </summary>
    public NotifyUpdateSettingObject(NotifyUpdateSettingData data)
    {
      this.DateWhenDialogWasLastDisplayed = data.DateWhenDialogWasLastDisplayed;
      this.IsNotifiedByNotification = data.IsNotifiedByNotification;
      this.IsNotifiedByDialog = data.IsNotifiedByDialog;
      this.IsOkButtonPressed = data.IsOkButtonPressed;
      this.DoNotDisplayDialogFromNextTime = data.DoNotDisplayDialogFromNextTime;
      this.NextFetchTime = data.NextFetchTime;
      this.ShouldCheckUpdateOnForeground = data.ShouldCheckUpdateOnForeground;
      this.IsUsedTestingSetting = data.IsUsedTestingSetting;
      this.CommonUrl = data.CommonUrl;
    }

    internal NotifyUpdateSettingData ToNotifyUpdateSettingData()
    {
      return new NotifyUpdateSettingData()
      {
        DateWhenDialogWasLastDisplayed = this.DateWhenDialogWasLastDisplayed,
        IsNotifiedByNotification = this.IsNotifiedByNotification,
        IsNotifiedByDialog = this.IsNotifiedByDialog,
        IsOkButtonPressed = this.IsOkButtonPressed,
        DoNotDisplayDialogFromNextTime = this.DoNotDisplayDialogFromNextTime,
        NextFetchTime = this.NextFetchTime,
        ShouldCheckUpdateOnForeground = this.ShouldCheckUpdateOnForeground,
        IsUsedTestingSetting = this.IsUsedTestingSetting,
        CommonUrl = this.CommonUrl,
      };
    }
  }
}
