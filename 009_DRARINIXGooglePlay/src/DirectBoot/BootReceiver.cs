using Android.App;
using Android.Content;
using Android.Runtime;

namespace DRARINIX.GooglePlay.DirectBoot
{
	[BroadcastReceiver(Name = "com.drarinix.android.elralio.BootReceiver", Exported = false, DirectBootAware = true)]
	[IntentFilter(new[] { Intent.ActionBootCompleted, Intent.ActionLockedBootCompleted })]
	public class BootReceiver : DRARINIX.Common.Droid.DirectBoot.BootReceiver
	{
	}
}
