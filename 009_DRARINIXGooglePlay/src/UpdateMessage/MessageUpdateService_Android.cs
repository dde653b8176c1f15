using System;
using Android.App;
using Android.Content;
using Android.OS;
using DRARINIX.Common.Droid;

namespace DRARINIX.GooglePlay.UpdateMessage
{
	[BroadcastReceiver(Enabled = true, Exported = false)]
	public class DrarinixUpdateMessageReceiver : DRARINIX.Common.Droid.UpdateMessage.DrarinixUpdateMessageReceiver
	{
	}

	public class MessageUpdateService_Android : AbstractMessageUpdateService_Android
	{
		protected override Type ReceiverType()
		{
			return typeof(DrarinixUpdateMessageReceiver);
		}
	}
}
