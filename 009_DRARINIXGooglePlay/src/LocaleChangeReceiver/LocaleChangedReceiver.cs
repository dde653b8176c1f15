using Android.Content;
using Android.App;
using BelriVo.Core.Droid.LocaleChangedReceiver;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;





namespace DRARINIX.GooglePlay.LocaleChangeReceiver
{
    /// <summary>
    /// 地域変更のイベントをリッスンするレシーバーです
    /// </summary>
    [BroadcastReceiver(
        Name = "com.drarinix.android.aumail.LocaleChangeReceiver",
        Exported = false
    )]
    [IntentFilter(
        new[] { Intent.ActionLocaleChanged }
    )]
    public class LocaleChangedReceiver : CoreLocaleChangedReciever
    {
    }
}
