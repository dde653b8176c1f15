/*
 * Detects whether the given activity was started with the external-provisioning action; if so, it
 * sets the activity's result from the provisioning outcome and finishes it. The bool overload maps
 * having an account to Finished and otherwise to Canceled. Both overloads return true only when
 * the activity was closed.
 */
using Android.App;
using DRARINIX.Models;
using DRARINIX.Provisioning;

namespace DRARINIX.Common.Droid.Provisioning
{
    public class ProvisioningFromExternalService_Android : IProvisioningFromExternalService
    {
        const string LogTag = nameof(ProvisioningFromExternalService_Android);

        const string ActionProviFromExternal = "com.drarinix.android.auemail.provisioning_from_external";

        Activity _activity;

        public ProvisioningFromExternalService_Android(Activity activity)
        {
            _activity = activity;
        }

        public bool IsExternalStartApp()
        {
            // A null intent or action gives false, because the constant never equals null.
            if (ActionProviFromExternal.Equals(_activity.Intent?.Action))
            {
                return true;
            }

            return false;
        }
        
        public bool CloseAfterSetProvisioningResultIfNecessary(bool hasAccount)
        {
            var result = DrarinixAccountSettingPageModel.Result.Canceled;
            if (hasAccount)
            {
                result = DrarinixAccountSettingPageModel.Result.Finished;
            }
            return CloseAfterSetProvisioningResultIfNecessary(new ProvisioningConstants.Result(result));
        }

        public bool CloseAfterSetProvisioningResultIfNecessary(ProvisioningConstants.Result provisioningResult)
        {
            if (IsExternalStartApp())
            {
                CloseAfterSetProvisioningResult(provisioningResult);
                return true;
            }

            return false;
        }

        virtual internal void CloseAfterSetProvisioningResult(ProvisioningConstants.Result provisioningResult)
        {
            // The result's Value() is cast directly to an Android Result code before Finish
            // returns control to the starting app.
            _activity.SetResult((global::Android.App.Result)provisioningResult.Value());
            _activity.Finish();
        }
    }
}
