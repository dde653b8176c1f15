using System;
using Android.Telephony;

namespace BelriVo.Core.Droid.Telephony
{
    /// <summary>
    /// The SIM and line values read from Android's TelephonyManager.
    /// </summary>
    public interface ITelephonyManagerWrapper
    {
        SimState SimState { get; }

        string Line1Number { get; }

        string SubscriberId { get; }

        string SimCountryIso { get; }

        [Obsolete("deprecated")]
        string DeviceId { get; }
    }
}
