/*
 * Subclasses the core battery-optimisation helper only to supply this app's title and message for
 * the alert shown from outside the app, both read from string resources through the application
 * context.
 */
using Android.App;
using Android.Content;
using BelriVo.Core.Droid.Settings;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Utility;
using DRARINIX.Resources;
using Unity;

namespace DRARINIX.Common.Droid.Settings
{
    public class IgnoringBatteryOptimizations_Android : BelriVo.Core.Droid.Settings.IgnoringBatteryOptimizations_Android
    {
        public override string GetIgnoringBatteryOptimizationsFromOutsideAlertTitle()
        {
            return Application.Context.GetString(Resource.String.drarinix_ignoring_battery_optimization_from_outside_alert_title);
        }

        public override string GetIgnoringBatteryOptimizationsFromOutsideAlertMessage()
        {
            return Application.Context.GetString(Resource.String.drarinix_ignoring_battery_optimization_from_outside_alert_message);
        }
    }
}
