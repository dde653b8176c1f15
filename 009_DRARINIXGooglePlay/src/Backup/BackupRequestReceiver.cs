using Android.App;
using Android.Content;
using Java.Util;
using DRARINIX.Backup;
using DRARINIX.Common.Droid;

namespace DRARINIX.GooglePlay.Backup
{
	[BroadcastReceiver(
		Name = "com.drarinix.android.elralio.Backup",
		Enabled = true,
		Exported = true
		)]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.get_export_dialog_info"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.export_request"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.export_cancel"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.export_size_request"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.export_last_modified_request"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.import_request"
	})]
	[IntentFilter(new[] {
		"com.drarinix.android.elralio.import_cancel"
	})]
	public class BackupRequestReceiver : DRARINIX.Common.Droid.BackupRequestReceiver
	{
	}
}
