/*
 * Sets a view's autofill importance on Android versions that have autofill, without calling the
 * API directly. The managed enum is mapped to the matching static int constant on
 * android.view.View, read by reflection. That value is then passed to setImportantForAutofill
 * through ReflectionExtension.Invoke.
 */
using Android.Views;
using Android.OS;
using Java.Lang.Reflect;

namespace BelriVo.Core.Droid.Support.View
{
    public static class ViewExtension
    {
        /// <summary>
        /// The names mirror the View constants read in GetAutoFillMode; the enum's own numeric
        /// values are never passed to Android.
        /// </summary>
        public enum AutofillImportance
        {
            IMPORTANT_FOR_AUTOFILL_AUTO,
            IMPORTANT_FOR_AUTOFILL_YES,
            IMPORTANT_FOR_AUTOFILL_NO,
            IMPORTANT_FOR_AUTOFILL_YES_EXCLUDE_DESCENDANTS,
            IMPORTANT_FOR_AUTOFILL_NO_EXCLUDE_DESCENDANTS,
        }

        public static void SetImportantForAutofill(this Android.Views.View view, AutofillImportance mode)
        {
            // Below API 26 neither the method nor the constants exist, so the call does nothing.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                // API 25 or earlier version (Api25 does'not have autofill feature)
                return;
            }

            view.Invoke("setImportantForAutofill", GetAutoFillMode(mode));
        }

        static int GetAutoFillMode(AutofillImportance mode)
        {
            Field field;
            Java.Lang.Class clazz = Java.Lang.Class.ForName("android.view.View");
            switch (mode)
            {
                case AutofillImportance.IMPORTANT_FOR_AUTOFILL_YES:
                    field = clazz.GetField("IMPORTANT_FOR_AUTOFILL_YES");
                    break;
                case AutofillImportance.IMPORTANT_FOR_AUTOFILL_NO:
                    field = clazz.GetField("IMPORTANT_FOR_AUTOFILL_NO");
                    break;
                case AutofillImportance.IMPORTANT_FOR_AUTOFILL_YES_EXCLUDE_DESCENDANTS:
                    field = clazz.GetField("IMPORTANT_FOR_AUTOFILL_YES_EXCLUDE_DESCENDANTS");
                    break;
                case AutofillImportance.IMPORTANT_FOR_AUTOFILL_NO_EXCLUDE_DESCENDANTS:
                    field = clazz.GetField("IMPORTANT_FOR_AUTOFILL_NO_EXCLUDE_DESCENDANTS");
                    break;
                case AutofillImportance.IMPORTANT_FOR_AUTOFILL_AUTO:
                // Any unlisted value falls back to the AUTO constant.
                default:
                    field = clazz.GetField("IMPORTANT_FOR_AUTOFILL_AUTO");
                    break;
            }
            // The field is static, so the object argument is ignored and the platform's real
            // constant value is returned.
            return field.GetInt(clazz);
        }
    }
}
