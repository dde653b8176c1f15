/*
 * Receives the browser's redirect back into the app after an OAuth2 sign-in, through view intents
 * with the app's custom scheme and redirect path. Two overrides supply the accepted URI prefix and
 * the activity to return to.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace DRARINIX.GooglePlay
{
    /// <summary>
    /// NoHistory keeps this pass-through activity off the back stack once it finishes.
    /// </summary>
    [Activity(Label = "OAuth2InterceptorActivity",
              Exported = true,
              NoHistory = true,
              LaunchMode = LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
                  DataSchemes = new[] { "com.drarinix.android.elralio" },
                  DataPath = "/oauth2redirect")]
    public class OAuth2InterceptorActivity : DRARINIX.Common.Droid.OAuth2InterceptorActivity
    {
        protected override bool IsValidRedirectUri(string uriString)
        {
            // Null or empty URIs fail before the prefix test.
            if (string.IsNullOrEmpty(uriString))
            {
                return false;
            }

            // The match is ordinal and case-sensitive, so
            // "com.drarinix.android.elralio:/oauth2redirect?code=abc" passes but an upper-cased
            // scheme fails.
            return uriString.StartsWith("com.drarinix.android.elralio:/oauth2redirect", StringComparison.Ordinal);
        }

        protected override Type GetMainActivity()
        {
            // The static flag decides the target: the common backup-restore activity when launched
            // from the transfer app, otherwise MainActivity.
            return DRARINIX.Common.Droid.CommonInAppBackupRestoreActivity.LaunchedFromTransferApp ? typeof(DRARINIX.Common.Droid.CommonInAppBackupRestoreActivity): typeof(MainActivity);
        }
    }
}
