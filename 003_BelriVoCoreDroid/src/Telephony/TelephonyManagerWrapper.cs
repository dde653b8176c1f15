/*
 * Thin wrapper that forwards each telephony property to the TelephonyManager given at
 * construction, so callers can depend on the interface.
 */
using System;
using Android.Telephony;

namespace BelriVo.Core.Droid.Telephony
{
    public class TelephonyManagerWrapper : ITelephonyManagerWrapper
    {
        readonly TelephonyManager _base;

        public TelephonyManagerWrapper(TelephonyManager telephonyManager)
        {
            _base =  telephonyManager;
        }

        public SimState SimState => _base.SimState;

        public string Line1Number => _base.Line1Number;

        public string SubscriberId => _base.SubscriberId;

        public string SimCountryIso => _base.SimCountryIso;

#pragma warning disable CA1422 // プラットフォームの互換性を検証
        /// <summary>
        /// Marked obsolete, with the platform-compatibility warning suppressed around this one
        /// property.
        /// </summary>
        [Obsolete("deprecated")]
        public string DeviceId => _base.DeviceId;
#pragma warning restore CA1422 // プラットフォームの互換性を検証
    }
}
