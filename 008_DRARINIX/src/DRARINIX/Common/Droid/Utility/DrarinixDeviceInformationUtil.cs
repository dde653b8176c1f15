/*
 * Wraps another IDeviceInformationUtil, passing most members straight through while changing how
 * identifiers are read. Security exceptions from the wrapped reads are caught and turned into null
 * or a fallback value. The line number is normalized with ToProvisioningNumber using the SIM
 * country code. Above Pie, a null subscriber ID or device ID is replaced by a fixed prefix
 * followed by the normalized line number, so both values depend on GetLine1Number.
 */
using Android.OS;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Utility;
using DRARINIX.Extensions;
using System;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Utility
{
    /// <summary>
    /// Androidの端末情報を取得するKDDIクラス
    /// </summary>
    public class DrarinixDeviceInformationUtil : IDeviceInformationUtil
    {
        private readonly IDeviceInformationUtil _baseImpl;

        public DrarinixDeviceInformationUtil(IDeviceInformationUtil baseImpl)
        {
            _baseImpl = baseImpl;
        }

        /// <summary>
        /// モデル名を取得する
        /// </summary>
        /// <returns></returns>
        public string GetModelName()
        {
            return _baseImpl.GetModelName();
        }

        /// <summary>
        /// モデルとバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public string GetModelAndVersionName()
        {
            return _baseImpl.GetModelAndVersionName();
        }

        /// <summary>
        /// OSバージョンを取得する
        /// </summary>
        /// <returns></returns>
        public string GetInternalOsVersion()
        {
            return _baseImpl.GetInternalOsVersion();
        }

        /// <summary>
        /// Subscriber IDを取得する
        /// </summary>
        /// <returns></returns>
        public string GetSubscriberId()
        {
            try
            {
                var subscriberId = _baseImpl.GetSubscriberId();
                // On Pie or earlier the wrapped value is returned even when null. On later
                // versions only a non-null value is returned here, and anything else falls through
                // to the fallback. A security exception also reaches the fallback on any version.
                if (Build.VERSION.SdkInt <= BuildVersionCodes.P || subscriberId != null)
                {
                    return subscriberId;
                }
            }
            catch (System.Security.SecurityException e) { }

            var number = GetLine1Number();
            if (number == null)
            {
                return null;
            }
            // The fallback is the fixed prefix followed by the normalized number, and it is null
            // when no number can be read.
            return $"9999{number}";

        }

        /// <summary>
        /// 端末IDを取得する
        /// </summary>
        public string DeviceId
        { 
            get 
            { 
                try
                {
                    string? deviceId = _baseImpl.DeviceId;

                    // Follows the same rule as GetSubscriberId but with a different prefix, so the
                    // two fallbacks never equal each other for the same number.
                    if (Build.VERSION.SdkInt <= BuildVersionCodes.P || deviceId != null)
                    {
                        return deviceId;
                    }
                }
                catch (System.Security.SecurityException e) { }

                var number = GetLine1Number();
                if (number == null)
                {
                    return null;
                }

                return $"8888{number}";
            }
        }

        /// <summary>
        /// ライン番号を取得する
        /// </summary>
        /// <returns></returns>
        public string GetLine1Number()
        {
            try
            {
                var number = _baseImpl.GetLine1Number();
                // A null raw number stays null. Otherwise it is normalized with the country code,
                // which is itself null if reading it throws.
                return number?.ToProvisioningNumber(GetSimCountryIso());
            }
            catch (System.Security.SecurityException e) { }
            // Reached only after a security exception.
            return null;
        }

        /// <summary>
        /// 国際コード取得
        /// </summary>
        /// <returns></returns>
        public string GetSimCountryIso()
        {
            try
            {  
                return _baseImpl.GetSimCountryIso();
            }
            catch (System.Security.SecurityException e) { }
            return null;
        }


        /// <summary>
        /// SimStateが準備できるまで待つ
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public Task<bool> AwaitSimStateReady(TimeSpan timeOut = default)
        {
            return _baseImpl.AwaitSimStateReady(timeOut);
        }

        /// <summary>
        /// 現在ユーザーがログインしているか
        /// </summary>
        /// <returns></returns>
        public bool IsUserUnlocked()
        {
            return _baseImpl.IsUserUnlocked();
        }

        /// <summary>
        /// SimState
        /// </summary>
        public SimState SimState => _baseImpl.SimState;
    }
}
