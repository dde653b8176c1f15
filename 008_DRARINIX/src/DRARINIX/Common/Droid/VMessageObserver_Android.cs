/*
 * Sends import and export results back to the requesting app as broadcasts. Each Notify method
 * first checks the target package's signature and drops the result if the check fails. Otherwise
 * it builds an explicit Intent from the result and sends it with a receiver permission.
 */
using System.Runtime.CompilerServices;
using Android.Content;
using Android.App;
using DRARINIX.Backup;
using DRARINIX.Common.Droid.Security;

namespace DRARINIX.Common.Droid
{
	public class VMessageObserver_Android : IVMessageObserver
	{
		/// <summary>
		/// Internal and assignable, so a different signature checker can be substituted.
		/// </summary>
		internal ISignatureChecker SignatureChecker = new SignatureCheckerImp();

		#region Public 関数

		protected virtual void SendResult(Context context, Intent intent)
		{
			// Only receivers holding this permission receive the broadcast.
			context.SendBroadcast(intent, "com.drarinix.android.auemail.permission.vmessage");
		}

		/// <summary>
		/// 指定された結果のエクスポート結果通知をブロードキャストする
		/// </summary>
		public virtual void NotifyExportResult(VMessageExportResult result)
		{
			NotifyExportResultInternal(Application.Context, result);
		}

		/// <summary>
		/// Taking the context as a parameter lets callers use a context other than the application
		/// one.
		/// </summary>
		internal void NotifyExportResultInternal(Context context, VMessageExportResult result)
		{
			if (!SignatureChecker.IsValidSignature(context, result.PackageName))
			{
				return;
			}

			Intent intent = CreateIntentFromResult(result);
			SendResult(context, intent);
		}

		/// <summary>
		/// 指定された結果からエクスポート結果通知用Intentを作成する
		/// 呼び出し先Receiver側のManifestにマッチするようにIntent生成する
		/// </summary>
		public virtual Intent CreateIntentFromResult(VMessageExportResult result)
		{
			Intent intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.export_result");
			// Naming the package and class makes the broadcast explicit, so only that receiver
			// gets it.
			intent.SetClassName(result.PackageName, result.ClassName);
			intent.PutExtra("fileName", result.FileName);
			// Enum values are converted to ints through the util classes, because Intent extras
			// here carry primitives.
			intent.PutExtra("result", ExportResultValueUtil.ToInt(result.Result));
			intent.PutExtra("success_count", result.SuccessCount);
			intent.PutExtra("total_count", result.TotalCount);
			intent.PutExtra("error_code", ExportErrorCodeUtil.ToInt(result.ErrorCode));
			intent.PutExtra("dialog_type", DialogTypeUtil.ToInt(result.DialogType));
			intent.PutExtra("wording", result.Wording);
			intent.PutExtra("last_modified", result.LastModified);
			intent.PutExtra("elapsed_time", result.ElapsedTime);
			return intent;
		}

		/// <summary>
		/// 指定された結果のインポート結果通知をブロードキャストする
		/// </summary>
		public virtual void NotifyImportResult(VMessageImportResult result)
		{
			NotifyImportResultInternal(Application.Context, result);
		}

		internal void NotifyImportResultInternal(Context context, VMessageImportResult result)
		{
			if (!SignatureChecker.IsValidSignature(context, result.PackageName))
			{
				return;
			}

			Intent intent = CreateIntentFromResult(result);
			SendResult(context, intent);
		}

		/// <summary>
		/// 指定された結果からインポート結果通知用Intentを作成する
		/// 呼び出し先Receiver側のManifestにマッチするようにIntent生成する
		/// </summary>
		public virtual Intent CreateIntentFromResult(VMessageImportResult result)
		{
			// Unlike the export intent, the import intent carries no fileName or last_modified
			// extra.
			Intent intent = new Intent();
			intent.SetAction("com.drarinix.android.auemail.import_result");
			intent.SetClassName(result.PackageName, result.ClassName);
			intent.PutExtra("result", ImportResultValueUtil.ToInt(result.Result));
			intent.PutExtra("success_count", result.SuccessCount);
			intent.PutExtra("total_count", result.TotalCount);
			intent.PutExtra("error_code", ImportErrorCodeUtil.ToInt(result.ErrorCode));
			intent.PutExtra("dialog_type", DialogTypeUtil.ToInt(result.DialogType));
			intent.PutExtra("wording", result.Wording);
			intent.PutExtra("elapsed_time", result.ElapsedTime);
			return intent;
		}

		#endregion
	}
}
