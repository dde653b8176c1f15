/*
 * Configures the Synapse side-menu library through static SynapseConfig settings and, separately,
 * passes it the device's advertising ID. Init writes fixed values plus an English-locale flag,
 * while AllowSynapseEmittingAdId fetches the ID on a background task and only then switches on DMP
 * targeting.
 */
using Android.Content;
using BelriVo.Core.Logging;
using System;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.SideMenu
{
    public static class SynapseInitializer {
        private const string Tag = "SynapseInitializer";

        public static void Init(Context context) {
            Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.MenuName = "email_side_menu";
            // True only when the device default locale equals Locale.English exactly, so a locale
            // that carries a country, such as en-US, yields false.
            Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.EnglishLocale = Java.Util.Locale.English.Equals(Java.Util.Locale.Default);
            Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.DebugMode = false;
            Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.LogEnabled = false;
            Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.CacheEnabled = true;
        }

        public static Task AllowSynapseEmittingAdId(Context context)
        {
            // GetAdvertisingIdInfo blocks on a Play services call, so it runs on the thread pool
            // and the caller gets the Task back.
            return Task.Run(() =>
            {
                try
                {
                    var advertisingIdInfo = Google.Ads.Identifier.AdvertisingIdClient.GetAdvertisingIdInfo(context);
                    var advertisingIdKey = advertisingIdInfo.Id;
                    var isAdTrackingKey = advertisingIdInfo.IsLimitAdTrackingEnabled;
                    Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.SetPlayAdvertisingId(advertisingIdKey, isAdTrackingKey);
                    // Reached only after the ID was handed over, so targeting stays off when any
                    // caught exception occurs; other exception types fault the returned Task.
                    Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseConfig.DmpTargetingEnabled = true;
                }
                catch (Java.IO.IOException e)
                {
                    Logging.Error(Tag, "GetAdvertisingIdInfo failed.", e);
                }
                catch (Android.Gms.Common.GooglePlayServicesNotAvailableException e)
                {
                    Logging.Error(Tag, "GetAdvertisingIdInfo failed.", e);
                }
                catch (Android.Gms.Common.GooglePlayServicesRepairableException e)
                {
                    Logging.Error(Tag, "GetAdvertisingIdInfo failed.", e);
                }
            });
        }
    }
}
