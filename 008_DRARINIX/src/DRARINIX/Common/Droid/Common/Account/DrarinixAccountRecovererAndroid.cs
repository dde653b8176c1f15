/*
 * Records in Android shared preferences whether account recovery has finished, as the platform
 * version of the account recoverer. IsRecovered and SetIsRecovered read and write one boolean in a
 * private preference file, and a missing value reads as false. RecoverFinished stores true only on
 * success, but it sends the MobileCenterManager event on both outcomes.
 */
using Android.App;
using Android.Content;
using Android.Database.Sqlite;
using AndroidX.Work;
using BelriVo.Core.Common;
using BelriVo.Core.Logging;
using BelriVo.Core.Droid.Utility;
using DRARINIX.Common.Account;

namespace DRARINIX.Common.Droid.Common.Account
{
    public class DrarinixAccountRecovererAndroid : DrarinixAccountRecoverer
    {
        private const string PreferenceName = "DrarinixAccountRecovererAndroid";
        private const string PreferenceKeyIsRecovered = "IsRecovered";

        public DrarinixAccountRecovererAndroid(Context context, ILogger logger) : base(logger)
        {
            _context = context;
        }

        private Context _context;

        public override bool IsRecovered()
        {
            var pref = _context.GetSharedPreferences(PreferenceName, 0);
            var isRecovered = pref.GetBoolean(PreferenceKeyIsRecovered, false);
            return isRecovered;
        }

        public override void SetIsRecovered(bool isRecovered)
        {
            var pref = _context.GetSharedPreferences(PreferenceName, 0);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a read right after this already sees the new value.
            pref.Edit().PutBoolean(PreferenceKeyIsRecovered, isRecovered).Apply();
        }

        public override void RecoverFinished(bool isSucceed)
        {
            if (isSucceed)
            {
                SetIsRecovered(true);
            }

            MobileCenterManager.SendEvent("Realm", "Restore account db from encryption error.");
        }
    }
}
