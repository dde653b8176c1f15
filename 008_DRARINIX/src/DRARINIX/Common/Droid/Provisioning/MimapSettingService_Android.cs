/*
 * Implements the MIMAP setting start operations for Android. Each one forwards to the matching
 * MimapSettingActivity starter, using the activity that CrossCurrentActivity currently tracks as
 * the launching context.
 */
using Android.App;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Common.Droid.Content;
using DRARINIX.Common.Droid.Security;
using DRARINIX.Provisioning;
using DRARINIX.Models;
using Android.Content.PM;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace DRARINIX.Common.Droid.Provisioning
{
    public class MimapSettingService_Android : MimapSettingServiceBase
    {
        override public void StartProvSetting()
        {
            MimapSettingActivity.StartProvSetting(CrossCurrentActivity.Current.Activity);
        }

        override public void StartOtherSetting()
        {
            MimapSettingActivity.StartOtherSetting(CrossCurrentActivity.Current.Activity);
        }

        override public void StartOnetouchSetting(string address)
        {
            MimapSettingActivity.StartOnetouchSetting(CrossCurrentActivity.Current.Activity, address);
        }
    }
}
