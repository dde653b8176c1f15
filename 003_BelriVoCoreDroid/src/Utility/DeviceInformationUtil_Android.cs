/*
 * Supplies the device model, OS version, telephony identifiers and SIM state to shared code.
 * Telephony values come through TelephonyManagerWrapper. Each Java SecurityException it raises,
 * such as for a missing permission, is rethrown as System.Security.SecurityException with the
 * original as the inner exception, so callers catch one .NET type. AwaitSimStateReady polls the
 * same wrapper until the SIM is ready, is absent or the timeout passes.
 */
using System.Security;
using Android.Content;
using Android.OS;
using Android.Telephony;
using AndroidX.Core.OS;
using Java.Lang;
using System;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Droid.Telephony;
using SecurityException = System.Security.SecurityException;
using AndroidSimState = Android.Telephony.SimState;

namespace BelriVo.Core.Droid.Utility
{
    public class DeviceInformationUtil_Android : IDeviceInformationUtil
    {
        private readonly Context _context;
        private readonly TelephonyManagerWrapper _telMgr;

        public DeviceInformationUtil_Android(Context context)
        {
            // Keeping the application context instead of the passed context stops this object from
            // holding an activity alive.
            _context = context.ApplicationContext;
            _telMgr = new TelephonyManagerWrapper((TelephonyManager)_context.GetSystemService(Context.TelephonyService));
        }

        public string GetModelName()
        {
            return Build.Model;
        }

        public string GetModelAndVersionName()
        {
            return Build.Model + " : Android " + Build.VERSION.Release;
        }

        public string GetInternalOsVersion()
        {
            // Sdk is the API level as a string, such as "30", not the release name used by
            // GetModelAndVersionName.
            return Build.VERSION.Sdk;
        }


        public string GetSubscriberId()
        {
            try
            {
                return _telMgr.SubscriberId;
            }
            catch (Java.Lang.SecurityException se)
            {
                throw new SecurityException(se.Message, se);
            }
        }

        public string DeviceId
        {
            get
            {
                try
                {
                    return _telMgr.DeviceId;
                }
                catch (Java.Lang.SecurityException se)
                {
                    throw new SecurityException(se.Message, se);
                }
            }
        }

        public string GetLine1Number()
        {
            try
            {
                return _telMgr.Line1Number;
            }
            catch (Java.Lang.SecurityException se)
            {
                throw new SecurityException(se.Message, se);
            }
        }

        public string GetSimCountryIso()
        {
            try
            {
                return _telMgr.SimCountryIso;
            }
            catch (Java.Lang.SecurityException se)
            {
                throw new SecurityException(se.Message, se);
            }
        }

        /// <summary>
        /// The default timeout is zero, which gives one immediate check and, only if the clock has
        /// not moved past the start, one more after 50 ms.
        /// </summary>
        public async Task<bool> AwaitSimStateReady(TimeSpan timeOut = new TimeSpan())
        {
            var startTime = DateTime.Now;
            while (true)
            {
                var simState = _telMgr.SimState;
                // State is checked before the timeout, so a SIM found ready or absent on the last
                // poll still gives that result. For example, with a 1 second timeout the loop
                // polls about 20 times before returning false.
                if (simState == AndroidSimState.Ready)
                {
                    return true;
                }
                else if (simState == AndroidSimState.Absent)
                {
                    return false;
                }
                else if (DateTime.Now - startTime > timeOut)
                {
                    return false;
                }
                
                // Polls are 50 ms apart, and the elapsed time is measured with the wall clock
                // through DateTime.Now.
                await Task.Delay(TimeSpan.FromMilliseconds(50));
            }
        }
        
        public bool IsUserUnlocked()
        {
            // This returns false while the device is still locked after boot and
            // credential-protected storage is unavailable.
            return UserManagerCompat.IsUserUnlocked(_context);
        }

        public Common.Utility.SimState SimState
        {
            get
            {
                switch (_telMgr.SimState)
                {
                    case AndroidSimState.Ready:
                        return Common.Utility.SimState.Ready;
                    case AndroidSimState.Absent:
                        return Common.Utility.SimState.Absent;
                    case AndroidSimState.NetworkLocked:
                        return Common.Utility.SimState.NetworkLocked;
                    case AndroidSimState.PinRequired:
                        return Common.Utility.SimState.PinRequired;
                    case AndroidSimState.PukRequired:
                        return Common.Utility.SimState.PukRequired;
                    // Any other Android state, such as not ready, maps to Unknown.
                    default:
                        return Common.Utility.SimState.Unknown;
                }
            }
        }
    }
}
