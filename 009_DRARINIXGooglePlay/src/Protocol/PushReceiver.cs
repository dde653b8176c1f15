using Android.App;
using Android.Content;
using DRARINIX;
using DRARINIX.Common.Droid;

namespace DRARINIX.GooglePlay.Protocol
{
	[BroadcastReceiver(Enabled = true, Exported = true)]
	[IntentFilter(new string[] { "android.provider.Telephony.WAP_PUSH_RECEIVED" }, DataMimeType = "application/vnd.wap.mms-message")]
	public class PushReceiver : DRARINIX.Common.Droid.Protocol.PushReceiver
	{
	}
}
