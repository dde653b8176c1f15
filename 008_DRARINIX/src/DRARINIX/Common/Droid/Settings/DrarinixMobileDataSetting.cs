/*
 * Reports whether mobile data is on. From API 26 it reads TelephonyManager.DataEnabled; on older
 * releases it reads the global "mobile_data" setting. A caught Java exception makes the result
 * default to true.
 */
using Android.Content;
using Android.OS;
using BelriVo.Core.Logging;
using Java.Lang;
using DRARINIX.Settings;

namespace DRARINIX.Common.Droid.Settings
{
    public class DrarinixMobileDataSetting : IMobileDataSetting
    {
        /** ログ用タグ */
        private const string LogTag = "DrarinixMobileDataSetting";

        private bool IsEnabledInternal()
        {
            try
            {
                Context context = Android.App.Application.Context;

                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    Android.Telephony.TelephonyManager manager = context.GetSystemService(Context.TelephonyService) as Android.Telephony.TelephonyManager;
                    return manager.DataEnabled;
                }
                else
                {
                    // The setting defaults to 1 when absent, so an unknown state also reads as
                    // enabled.
                    return Android.Provider.Settings.Global.GetInt(context.ContentResolver, "mobile_data", 1) == 1;
                }
            }
            catch (Exception)
            {
                // noop
            }

            return true;
        }

        /// <summary>
        /// モバイルデータ通信の有効無効を取得します
        /// </summary>
        /// <returns>有効ならtrue、無効ならfalse</returns>
        public bool IsEnabled()
        {
            return IsEnabledInternal();
        }
    }
}
