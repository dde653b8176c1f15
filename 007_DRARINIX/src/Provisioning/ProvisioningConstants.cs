/*
 * Provides the signal names used for provisioning started from outside, and a Result wrapper that
 * turns the setting page's outcome into an integer code.
 */
using DRARINIX.Models;

namespace DRARINIX.Provisioning
{
    public static class ProvisioningConstants
    {
		/// <summary>
		/// プロビジョニング起動シグナル
		/// </summary>
		public const string ActionProvisioningFromExternal = "com.drarinix.android.auemail.provisioning_from_external";

		/// <summary>
		/// 設定開始時の処理結果通知シグナル
		/// </summary>
		public const string ProvisioningStartSignalName = "com.drarinix.android.auemail.provisioning_start";

		/// <summary>
		/// 設定終了時の処理結果通知シグナル
		/// </summary>
		public const string ProvisioningEndSignalName = "com.drarinix.android.auemail.provisioning_end";

		public class Result
		{
			private int _value;
			/// <summary>
			/// Finished maps to -1, Canceled to 0 and Error to 1; any other value leaves the field
			/// at 0, the same code as Cancel.
			/// </summary>
			public Result(DrarinixAccountSettingPageModel.Result result)
			{
				switch (result)
				{
					case DrarinixAccountSettingPageModel.Result.Finished:
						_value = Success;
						return;
					case DrarinixAccountSettingPageModel.Result.Canceled:
						_value = Cancel;
						return;
					case DrarinixAccountSettingPageModel.Result.Error:
						_value = Fail;
						return;
				}
			}
			//成功
			public const int Success = -1;

			//中断
			public const int Cancel = 0;

			//失敗
			public const int Fail = 1;

			public int Value() => _value;
		}
	}
}
