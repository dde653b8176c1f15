/*
 * Opens the private preferences file named by PrefName in device-protected storage, so its values
 * can be read before the user unlocks the device.
 */
using Android.Content;
using Android.OS;

namespace BelriVo.Core.Droid.DirectBoot
{
    public class DirectBootSharedPreferences
    {
        const string PrefName = "Directboot";


        public static ISharedPreferences GetSharedPreferences(Context context)
        {
            var deviceProtectedContext = context.CreateDeviceProtectedStorageContext();
            return deviceProtectedContext.GetSharedPreferences(PrefName, FileCreationMode.Private);
        }

    }
}
