/*
 * Accepts an OAuth2 redirect only when its URI starts with the app's own redirect scheme and path,
 * compared ordinally, and names MainActivity as the activity to return to.
 */
using System;
using DRARINIX.OAuth2;

namespace DRARINIX.Common.Droid
{
    public class OAuth2InterceptorActivity : Belrivo.Core.Droid.OAuth2InterceptorActivity
    {
        protected override bool IsValidRedirectUri(string uriString)
        {
            if (string.IsNullOrEmpty(uriString))
            {
                return false;
            }

            return uriString.StartsWith("com.drarinix.android.auemail:/oauth2redirect", StringComparison.Ordinal);
        }

        protected override Type GetMainActivity()
        {
            return typeof(MainActivity);
        }
    }
}
