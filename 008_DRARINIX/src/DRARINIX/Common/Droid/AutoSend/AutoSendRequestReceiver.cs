using Android.App;
using Android.Content;
using Android.OS;
using DRARINIX.Common.Droid.AutoSend.Info;
using DRARINIX.Common.Droid.Security;

namespace DRARINIX.Common.Droid.AutoSend
{
	public class AutoSendRequestReceiver : BroadcastReceiver
	{
		private const string TAG = "BR_AutoSend";
		internal ISignatureChecker SignatureChecker { private get; set; } = new SignatureCheckerImp();

		// 起動要求
		public override void OnReceive(Context context, Intent intent)
		{
			var info = intent.CreateAutoSendInfo();
			var intentHelper = info.MakeIntentHelper(intent);
			var action = intentHelper.Action;
			var resultReceiver = intentHelper.GetResultReceiver(AutoSendInfo.IntentExtraKeyResultReceiver);

			// 署名チェック
			if (!info.ShouldCheckSignature || SignatureChecker.IsValidSignature(context, intent))
			{
				// confirm の場合に返す type は リクエストに含まれていたものを使用
				if (intentHelper.IsActionValid)
				{
					if (resultReceiver != null)
					{
						// Replies with a copy of the request extras, so adding the MIME type does
						// not change the original intent that is handed to the worker.
						var extras = intent.Extras == null ? new Bundle() : new Bundle(intent.Extras);
						var typeOfIntent = intent.Type;
						var bundleHelper = info.MakeBundleHelper(extras);
						if (typeOfIntent != null)
						{
							bundleHelper.PutMimeType(typeOfIntent);
						}

						resultReceiver.Send(Android.App.Result.Ok, extras);
					}

					AutoSendMsgWorker.Start(context, intent);
					return;
				}
			}

			// Every rejected request is answered with Canceled, when a receiver was supplied, and
			// is also reported as DataError.
			if (resultReceiver != null)
			{
				resultReceiver.Send(Android.App.Result.Canceled, null);
			}

			// 結果通知
			AutoSendMsgMgr.NotifyResult(context, AutoSendResult.DataError, intent);
		}
	}
}
