/*
 * Answers whether the system currently allows animations, based on battery saver and the global
 * animator duration scale.
 */
using System.Runtime.Versioning;
using System.Security;
using Android.Content;
using Android.OS;
using Android.Provider;
using BelriVo.Core.UI.Utility;

namespace BelriVo.Core.Droid.Utility
{
    public class SystemUtil_Android : ISystemUtil
    {
        private const string LogTag = nameof(SystemUtil_Android);
        private readonly Context _context;
        public SystemUtil_Android(Context context)
        {
            _context = context;
        }

        public bool IsPowerSaveModeEnabled()
        {
            // A missing PowerManager counts as power save being off.
            return (_context.GetSystemService(Context.PowerService) as PowerManager)?.IsPowerSaveMode ?? false;
        }

        public bool IsAnimationEnabled()
        {
            // Animations count as enabled only when battery saver is off and the scale is
            // non-zero. For example, a scale of 0.5 enables them and 0 disables them.
            return !IsPowerSaveModeEnabled() && GetAnimatorDurationScale() != 0;
        }

        internal float GetAnimatorDurationScale()
        {
            // The setting returns -1 when it is absent, which IsAnimationEnabled treats as
            // enabled.
            var animatorDurationScale = Android.Provider.Settings.Global.GetFloat(_context.ContentResolver, Android.Provider.Settings.Global.AnimatorDurationScale, -1f);
            return animatorDurationScale;
        }
    }
}
