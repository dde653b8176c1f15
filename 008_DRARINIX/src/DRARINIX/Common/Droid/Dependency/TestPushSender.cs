/*
 * Simulates an incoming WAP push by building a WAP_PUSH_RECEIVED intent that carries the raw bytes
 * and calling PushReceiver.OnReceive directly, without a system broadcast.
 */
using Android.Content;
using Android.OS;
using BelriVo.Core.UI.Dependency;
using DRARINIX.Common.Droid.Protocol;

namespace DRARINIX.Common.Droid.Dependency
{
    public class TestPushSender : ITestPushSender
    {
        public void Send(byte[] data)
        {
            Intent intent = new Intent("android.provider.Telephony.WAP_PUSH_RECEIVED");
            intent.PutExtra("data", data);
            PushReceiver pushReceiver = new PushReceiver();
            pushReceiver.OnReceive(Android.App.Application.Context, intent);
        }
    }
}
