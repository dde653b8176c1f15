/*
 * Broadcast receiver, enabled and exported, registered for the app's own package being replaced by
 * an update; its OnReceive body is empty.
 */
using Android.App;
using Android.Content;

namespace BelriVo.Core.Droid
	{
	[BroadcastReceiver(Enabled = true, Exported = true)]
	[IntentFilter(new[] { Intent.ActionMyPackageReplaced })]
	public class PackageReplacedReceiver : BroadcastReceiver
		{
		#region Constant

		private const string Tag = nameof(PackageReplacedReceiver);

		#endregion

		#region public override Method

		public override void OnReceive(Context context, Intent intent)
			{
			}

		#endregion
		}
	}
