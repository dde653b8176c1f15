using Android.Content;
using Android.App;
using DRARINIX.Common.Droid.AutoSend;
using DRARINIX.Common.Droid;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using DRARINIX.Common.Droid.Utility;

namespace DRARINIX.GooglePlay.AutoSend
{
    /// <summary>
    /// 自動同期を実行するレシーバー
    /// </summary>
    [BroadcastReceiver(
        Name = "com.drarinix.android.aumail.AutoSender",
        Enabled = true,
        Exported = true
    )]
    [IntentFilter(
        new[] { "com.drarinix.android.aumail.ACTION_AUTO_SEND" }
    )]
    public class AutoSendRequestReceiver : DRARINIX.Common.Droid.AutoSend.AutoSendRequestReceiver
    {
    }
}
