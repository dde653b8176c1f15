/*
 * Opens the external-storage permission screen and passes along which operation asked for it.
 */
using Android.Content;
using DRARINIX.InAppBackup;
using Android.App;
using Android.Runtime;
using Android.OS.Storage;
using Android.Content.PM;
using Android.Net;
using AndroidX.Work;
using BelriVo.Core.Logging;
using Java.Security;

namespace DRARINIX.Common.Droid.InAppBackup
{
    public class ExternalStorageAction_Android : ExternalStorageAction
    {
        public override void StartPermissionScreen(string operationType)
        {
            // The intent is built from the application context but started from the current
            // activity, so the new screen joins that activity's task.
            Intent intent = new Intent(Application.Context, typeof(ExternalStoragePermissionActivity))
                .PutExtra("operationType", operationType);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }
}
