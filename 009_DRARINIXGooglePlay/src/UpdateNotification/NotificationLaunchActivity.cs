using Android.App;
using Android.Content.PM;
using BelriVo.Core.Droid.Notification;



namespace DRARINIX.GooglePlay.UpdateNotification
{
    /// <summary>
    /// UpdateNotificationからの通知をハンドルするアクティビティ
    /// </summary>
    [Activity(
        Name = "com.lorsazo.belrivo.belrivo_core.CoreNotificationLaunchActivity",
        Exported = false,
        LaunchMode = LaunchMode.SingleTask, TaskAffinity = "",
        Theme = "@android:style/Theme.Translucent",
        ExcludeFromRecents = true)]
    public class NotificationLaunchActivity : CoreNotificationLaunchActivity
    {
    }
}
