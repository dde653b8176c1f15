/*
 * Builds the export-size result intent addressed to the requesting package, and also to its class
 * when both names are given. It broadcasts the intent only to receivers that hold the app's
 * vmessage permission and returns the intent as well.
 */
using Android.Content;
using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    public class GetExportMessageSizeActionResultSender : IExportMessageSizeResultSender
    {
        public Intent NotifyResult(Context context, string packageName, string className, VMessageExportSizeResult exportSizeResult)
        {
            Intent result = new Intent();
            result.SetAction("com.drarinix.android.auemail.export_size_result");
            result.SetPackage(packageName);
            // With a null class name the intent is limited to the package only.
            if (packageName != null && className != null)
            {
                result.SetClassName(packageName, className);
            }

            // Both enums are sent as ints, so the receiver has to map the numbers back.
            result.PutExtra("result", (int)exportSizeResult.Result);
            result.PutExtra("error_code", (int)exportSizeResult.ErrorCode);
            result.PutExtra("size", exportSizeResult.Size);

            SendBroadcast(context, result);
            return result;
        }

        public virtual void SendBroadcast(Context context, Intent result)
        {
			context.SendBroadcast(result, "com.drarinix.android.auemail.permission.vmessage");
		}
    }
}
