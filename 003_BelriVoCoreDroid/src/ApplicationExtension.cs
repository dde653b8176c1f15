/*
 * Reports whether the current user's credential-protected storage is unlocked; NeedInitApp returns
 * true only once it is.
 */
using Android.Content;
using AndroidX.Core.OS;

namespace BelriVo.Core.Droid
{
    public static class ApplicationExtension
    {
        const string Tag = "ApplicationExtension";

        public static bool NeedInitApp(this Context self)
        {
            var applicationContext = self.ApplicationContext;
            return UserManagerCompat.IsUserUnlocked(applicationContext);
        }
    }
}
