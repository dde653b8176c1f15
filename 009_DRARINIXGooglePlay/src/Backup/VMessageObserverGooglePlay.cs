using Android.Content;
using DRARINIX.Backup;
using DRARINIX.Common.Droid;

namespace DRARINIX.GooglePlay.Backup
{
	public class VMessageObserverGooglePlay : VMessageObserver_Android
	{
		protected override void SendResult(Context context, Intent intent)
		{
			context.SendBroadcast(intent);
		}

		public override Intent CreateIntentFromResult(VMessageExportResult result)
		{
			var intent = base.CreateIntentFromResult(result);
			intent.SetAction("com.drarinix.android.aumail.export_result");
			return intent;
		}

		public override Intent CreateIntentFromResult(VMessageImportResult result)
		{
			var intent = base.CreateIntentFromResult(result);
			intent.SetAction("com.drarinix.android.aumail.import_result");
			return intent;
		}
	}
}
