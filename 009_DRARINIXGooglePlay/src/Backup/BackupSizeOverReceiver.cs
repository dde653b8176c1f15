using Android.Content;
using DRARINIX.Common.Droid;

namespace DRARINIX.GooglePlay.Backup
{
	[BroadcastReceiver(Enabled = true, Exported = false, Name = "com.drarinix.android.quabetro.BackupSizeOverReceiver")]
	public class BackupSizeOverReceiver : DRARINIX.Common.Droid.BackupSizeOverReceiver
	{
	}
}
