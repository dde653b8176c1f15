/*
 * Ties DeviceUtil to an activity so SIM checks can run without a fragment manager being passed in.
 * The activity wrapper acts as the context for permission checks and supplies the fragment manager
 * for the closing dialog. It also passes full-storage handling to the core handler using the
 * activity's context.
 */
using Android.App;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI;
using DRARINIX.Common.Droid;
using DRARINIX.Extensions;
using DRARINIX.Utility;
using DRARINIX.Common.Droid.Content;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Utility
{
    public class FormsDeviceUtil : DeviceUtil, IFormsDeviceUtil
    {
        private readonly IActivityWrapper _activity;

        public FormsDeviceUtil(Activity activity) : this(new ActivityWrapper(activity))
        {
        }

        /// <summary>
        /// Passes the activity wrapper as the base context wrapper, so the remaining collaborators
        /// are resolved as in DeviceUtil.
        /// </summary>
        internal FormsDeviceUtil(IActivityWrapper activity) : base(activity)
        {
            _activity = activity;
        }

        internal FormsDeviceUtil(IActivityWrapper activity, IDeviceInformationUtil deviceInformationUtil, CommonDataStore dataStore) 
            : base(activity, deviceInformationUtil, dataStore)
        { 
            _activity = activity; 
        }

        public Task<NavigationInfo?> CheckSimStateAsync(bool allowProvisioning = false)
        {
            return CheckSimStateAsync(_activity.FragmentManager, allowProvisioning);
        }

        public void HandleFullStorage()
        {
            new BelriVo.Core.Droid.Utility.FullStorageHandler((Android.Content.Context)_activity.Context).HandleFullStorage();
        }
    }
}
