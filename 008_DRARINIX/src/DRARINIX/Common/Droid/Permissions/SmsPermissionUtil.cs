/*
 * Reports whether the app currently holds the receive-SMS and read-SMS runtime permissions, using
 * the AndroidX compatibility check against the stored context. Each method checks one permission
 * and returns true only when it is granted.
 */
using Android.Content;
using AndroidX.Core.Content;
using BelriVo.Core.Logging;
using DRARINIX.Permissions;

namespace DRARINIX.Common.Droid.Permissions
{
    public class SmsPermissionUtil : ISmsPermissionUtil
    {

        /// <summary>
        /// Context whose permission state is checked, kept for the object's lifetime.
        /// </summary>
        private readonly Context _context;

        public SmsPermissionUtil(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// SMSの受信許可がされているか
        /// </summary>
        /// <returns></returns>
        public bool IsReceiveSmsPermissionGranted()
        {
            return ContextCompat.CheckSelfPermission(_context, Android.Manifest.Permission.ReceiveSms) == global::Android.Content.PM.Permission.Granted;
        }

        /// <summary>
        /// SMSの読み込み許可がされているかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsReadSmsPermissionGranted()
        {
            return ContextCompat.CheckSelfPermission(_context, Android.Manifest.Permission.ReadSms) == global::Android.Content.PM.Permission.Granted;
        }
    }
}
