/*
 * Keeps a one-time flag in private shared preferences so the notification permission explanation
 * appears once. ShouldDisplayDialog is true only while the flag is unset and the device runs an
 * API level above 31, and SetDisplayed sets the flag.
 */
using Android.App;
using Android.Content;
using DRARINIX.Utility;
using AndroidApp = Android.App.Application;
using AndroidOS = Android.OS;

namespace DRARINIX.Common.Droid.Utility
{
    public class NotificationPermissionExplanation : INotificationPermissionExplanation
    {
        private const string PrefName = "NotificationPermissionExplanation";
        private const string IsDisplayed = "IsDisplayed";
        public NotificationPermissionExplanation()
        {
        }

        public bool ShouldDisplayDialog()
        {
            var sharedPreferences = AndroidApp.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            return sharedPreferences != null && !sharedPreferences.GetBoolean(IsDisplayed, false) && (int)AndroidOS.Build.VERSION.SdkInt > 31;
        }

        public void SetDisplayed()
        {
            var sharedPreferences = AndroidApp.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            if (sharedPreferences != null)
            {
                 // Apply writes in the background, and the null-conditional calls skip the write
                 // if no editor is returned.
                 sharedPreferences.Edit()?.PutBoolean(IsDisplayed, true)?.Apply();
            }
        }
    }
}
