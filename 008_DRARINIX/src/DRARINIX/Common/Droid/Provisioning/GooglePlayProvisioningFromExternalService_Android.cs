/*
 * Lets an Android activity find out whether another app started it with the external provisioning
 * action and, if so, send a provisioning result back to that app and close. The bool overload
 * turns account presence into Finished or Canceled and passes it to the Result overload. That
 * overload acts only when IsExternalStartApp is true, so launches from any other source are left
 * alone. CloseAfterSetProvisioningResult is where the result is actually set on the activity and
 * the activity is finished.
 */
using System;
using Android.App;
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models;
using DRARINIX.Models;
using DRARINIX.Provisioning;
using static DRARINIX.Provisioning.ProvisioningConstants;

namespace DRARINIX.Common.Droid.Provisioning
{
    public class GooglePlayProvisioningFromExternalService_Android : IProvisioningFromExternalService
    {
        const string LogTag = nameof(GooglePlayProvisioningFromExternalService_Android);
        private Activity _activity;

        public GooglePlayProvisioningFromExternalService_Android(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// 外部アプリから起動されたか
        /// </summary>
        public bool IsExternalStartApp()
        {
            // Equals is called on the constant, so a missing Intent or a null Action gives false
            // instead of throwing.
            if (ProvisioningConstants.ActionProvisioningFromExternal.Equals(_activity.Intent?.Action))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 外部アプリでのプロビジョニング結果を返す
        /// </summary>
        /// <param name="hasAccount">アカウント有無</param>
        /// <returns>Back:true, going to : false</returns>
        public bool CloseAfterSetProvisioningResultIfNecessary(bool hasAccount)
        {
            var result = DrarinixAccountSettingPageModel.Result.Canceled;
            // Example: hasAccount false leaves Canceled, and true gives Finished; either one is
            // wrapped in a ProvisioningConstants.Result before delegating.
            if (hasAccount) result = DrarinixAccountSettingPageModel.Result.Finished;
            return CloseAfterSetProvisioningResultIfNecessary(new ProvisioningConstants.Result(result));
        }

        /// <summary>
        /// 外部アプリでのプロビジョニング結果を返す
        /// </summary>
        /// <param name="provisioningResult">プロビジョニングの結果</param>
        /// <returns>Back:true, going to : false</returns>
        public bool CloseAfterSetProvisioningResultIfNecessary(ProvisioningConstants.Result provisioningResult)
        {
            if (IsExternalStartApp())
            {
                CloseAfterSetProvisioningResult(provisioningResult);
                // True tells the caller the activity is already finishing and it should not go on
                // navigating; false means nothing was done.
                return true;
            }
            return false;
        }

        //呼び出し元の戻す処理　ガワ
        internal virtual void CloseAfterSetProvisioningResult(ProvisioningConstants.Result provisioningResult)
        {
            // The result has to be set before Finish, because Finish is what delivers it to the
            // calling activity; the wrapped value is cast straight to Android's result code.
            _activity.SetResult((Android.App.Result)provisioningResult.Value());
            _activity.Finish();

        }
    }
}
