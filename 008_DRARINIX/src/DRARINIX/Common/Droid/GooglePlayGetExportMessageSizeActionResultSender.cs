/*
 * Builds the same export-size result intent as the plain sender, but broadcasts it without a
 * receiver permission and only when the signature checker accepts the target package. The built
 * intent is returned either way.
 */
using Android.Content;
using DRARINIX.Backup;
using DRARINIX.Common.Droid.Security;

namespace DRARINIX.Common.Droid
{
	public class GooglePlayGetExportMessageSizeActionResultSender : IExportMessageSizeResultSender
	{
		/// <summary>
		/// Can be set from within the assembly to another checker, but can only be read inside this
		/// class.
		/// </summary>
		internal ISignatureChecker SignatureChecker
		{
			private get; set;
		} = new SignatureCheckerImp();

		public Intent NotifyResult(Context context, string packageName, string className, VMessageExportSizeResult exportSizeResult)
		{
			Intent result = new Intent();
			result.SetAction("com.drarinix.android.aumail.export_size_result");
			result.SetPackage(packageName);
			if (packageName != null && className != null)
			{
				result.SetClassName(packageName, className);
			}

			result.PutExtra("result", (int)exportSizeResult.Result);
			result.PutExtra("error_code", (int)exportSizeResult.ErrorCode);
			result.PutExtra("size", exportSizeResult.Size);
			if (SignatureChecker.IsValidSignature(context, packageName))
            {
				SendBroadcast(context, result);
			}

			return result;
		}

		public virtual void SendBroadcast(Context context, Intent result)
		{
			context.SendBroadcast(result);
		}
	}
}
