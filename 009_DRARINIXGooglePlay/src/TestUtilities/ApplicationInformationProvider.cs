/*
 * Declares the app-specific subclass of the shared application information provider, adding only a
 * private authority string constant.
 */
namespace DRARINIX.GooglePlay.TestUtilities
{
    public class ApplicationInformationProvider : DRARINIX.Common.Droid.TestUtilities.ApplicationInformationProvider
    {
        /// <summary>
        /// コンテンツプロバイダーのAuthority
        /// </summary>
        private const string Authority = "com.drarinix.android.aumail.appinfoprovider";
    }
}
