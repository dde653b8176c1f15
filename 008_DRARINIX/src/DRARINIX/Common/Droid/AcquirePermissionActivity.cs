/*
 * Asks the user for read and write external storage permissions and hands the outcome back to the
 * calling activity as one of four custom result codes, then finishes. OnResume returns at once if
 * both permissions are already held. Otherwise it shows the system request, and
 * OnRequestPermissionsResult turns the answer into a code. A denial is split into "ask again
 * later" and "do not show again" using the rationale flags.
 */
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// Read External StorageとWrite External Storageを許可するかどうか伺う権限許可Activity
    /// </summary>
    [global::Android.App.ActivityAttribute(
        Name = "com.drarinix.android.auemail.AcquirePermissionActivity",
        Theme = "@style/MyTheme",
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize,
        Exported = true)]
    [global::Android.App.IntentFilterAttribute(new string[] { "com.drarinix.android.auemail.acquire_permission" })]
    public class AcquirePermissionActivity : AppCompatActivity, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        // These values are cast to Result and passed to SetResult, so callers compare raw integers
        // 1 to 4. They do not overlap the Android Ok (-1) or Canceled (0) values.
        private const int RESULT_CODE_GRANTED = 1;
        private const int RESULT_CODE_DENIED = 2;
        private const int RESULT_CODE_DENIED_DO_NOT_SHOW_AGAIN = 3;
        private const int RESULT_CODE_CAN_NOT_RETURN_RESULT = 4;

        protected override void OnResume()
        {
            base.OnResume();
            // When both permissions are already granted, no dialog is shown and GRANTED goes back
            // to the caller right away.
            if (IsAlreadyGranted())
            {
                SetResult((Result)RESULT_CODE_GRANTED);
                Finish();
                return;
            }

            // OnCreateではFLAG_ACTIVITY_FORWARD_RESULTの効果がないので、OnResumeで処理を実施する
            ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, 0);
            return;
        }

        /// <summary>
        /// 許可の結果を受けて、呼び出し元に権限許可結果を返却する
        /// </summary>
        /// <param name="requestCode">requestCode</param>
        /// <param name="permissions">permissions</param>
        /// <param name="grantResults">grantResults</param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // A single denial outweighs any grant. For example, read granted and write denied
            // yields DENIED or DENIED_DO_NOT_SHOW_AGAIN, never GRANTED.
            if (grantResults.Cast<Permission>().Any(arg => arg == Permission.Denied))
            {
                if (IsDeniedDoNotShowAgain())
                {
                    SetResult((Result)RESULT_CODE_DENIED_DO_NOT_SHOW_AGAIN);
                }
                else
                {
                    SetResult((Result)RESULT_CODE_DENIED);
                }
            }
            else if (grantResults.Length > 0 && grantResults.Cast<Permission>().All(arg => arg == Permission.Granted))
            {
                SetResult((Result)RESULT_CODE_GRANTED);
            }
            else
            {
                SetResult((Result)RESULT_CODE_CAN_NOT_RETURN_RESULT);
            }
            Finish();
        }

        /// <summary>
        /// Read External StorageとWrite External Storageの権限が許可済みかどうかを返す
        /// </summary>
        /// <returns></returns>
        private bool IsAlreadyGranted()
        {
            var read = PermissionChecker.CheckSelfPermission(this, Manifest.Permission.ReadExternalStorage);
            var write = PermissionChecker.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage);
            return read == (int)Permission.Granted && write == (int)Permission.Granted;
        }

        /// <summary>
        /// Read External StorageとWrite External Storageの権限が拒否済みかつ次回要求しない場合にTrueを返す
        /// </summary>
        /// <returns></returns>
        private bool IsDeniedDoNotShowAgain()
        {
            // After a denial, ShouldShowRequestPermissionRationale returns false when the user
            // picked "don't ask again". A false for either permission therefore counts here, so
            // read true and write false gives true.
            var read = ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.ReadExternalStorage);
            var write = ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.WriteExternalStorage);
            return !read || !write;
        }
    }
}
