/*
 * Stores the battery-optimisation check state in the default shared preferences of the application
 * context. It holds the last checked internal version and OS version, both strings that default to
 * empty, and a navigation flag that defaults to false. It also returns a fixed list of model and
 * OS version pairs.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Preferences;
using DRARINIX.Settings;

namespace DRARINIX.Common.Droid.Settings
{
    public class DrarinixIgnoringBatteryOptimizations_Android : BaseDrarinixIgnoringBatteryOptimizations
    {
        // preferenceで使うキー
        private const string LastCheckedInternalVersionKey = "ignoring_battery_optimizations_last_checked_internal_version";
        private const string LastCheckedOsVersionKey = "ignoring_battery_optimizations_last_checked_os_version";
        private const string CheckedFromNavigationKey = "ignoring_battery_optimizations_checked_from_navigation";

        public override string GetInternalVersionLastCheckedToBatteryOptimization()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // Empty when never set; BootReceiver reads empty as meaning no check has happened yet,
            // and it returns early.
            return prefs.GetString(LastCheckedInternalVersionKey, "");
        }

        public override void SetInternalVersionLastCheckedToBatteryOptimization(string internalVersion)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(LastCheckedInternalVersionKey, internalVersion);
            editor.Apply();
        }

        public override string GetOsVersionLastCheckedToBatteryOptimization()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            // The empty default makes the first comparison in BootReceiver differ from any
            // non-empty OS version.
            return prefs.GetString(LastCheckedOsVersionKey, "");
        }

        public override void SetOsVersionLastCheckedToBatteryOptimization(string osVersion)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(LastCheckedOsVersionKey, osVersion);
            editor.Apply();
        }

        public override bool IsCheckedFromNavigation()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return prefs.GetBoolean(CheckedFromNavigationKey, false);
        }

        public override void SetCheckedFromNavigation(bool confirmed)
        {
            // BootReceiver clears this flag on an OS change; while it is true, the
            // battery-optimisation notification is skipped.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(CheckedFromNavigationKey, confirmed);
            editor.Apply();
        }

        public override IList<(string, string)> GetModelsAndOsVersionsNeedToCheckIgnoringBatteryOptimizationsWhenOsUpdated()
        {
            // One entry, the model "SCV40" with OS version "28", both as strings; each call builds
            // a new list.
            return new List<(string, string)>
            {
                ("SCV40", "28")
            };
        }
    }
}
