/*
 * Typed get and set helpers over Prism NavigationParameters, so pages pass the base URL, data,
 * URL, account setting mode, line number, subscriber ID, server configuration type, launch type
 * and re-provisioning flag under fixed keys. Each setter adds its entry and returns the same
 * parameters object, so calls can be chained before navigating, and the receiving page reads each
 * value back with the matching getter.
 */
using DRARINIX.ImapProvisioning;
using DRARINIX.Models;
using Prism.Navigation;

namespace DRARINIX.Extensions
{
    /// <summary>
    /// NavigationParameters拡張メソッド
    /// </summary>
    public static class NavigationParametersExtension
    {
        /// <summary>
        /// Each key string is shared by a setter and its getter, so changing one stops values
        /// written under the old key from being read; note that the launch type is stored under
        /// "Type".
        /// </summary>
        private const string KeyBaseUrl = "BaseUrl";
        private const string KeyData = "Data";
        private const string KeyUrl = "Url";
        private const string KeyAccountSettingMode = "AccountSettingMode";
        private const string KeyLine1Number = "Line1Number";
        private const string KeySubscriberId = "SubscriberId";
        private const string KeyServerConfigurationType = "ServerConfigurationType";
        private const string KeyLaunchType = "Type";
        private const string KeyReProv = "ReProv";

        public static NavigationParameters SetBaseUrl(this NavigationParameters param, string baseUrl)
        {
            param.Add(KeyBaseUrl, baseUrl);
            return param;
        }

        public static string GetBaseUrl(this NavigationParameters param)
        {
            // The as cast yields null when the stored value is not a string, rather than throwing.
            return param[KeyBaseUrl] as string;
        }

        public static NavigationParameters SetData(this NavigationParameters param, string data)
        {
            param.Add(KeyData, data);
            return param;
        }

        public static string GetData(this NavigationParameters param)
        {
            return param[KeyData] as string;
        }

        public static NavigationParameters SetUrl(this NavigationParameters param, string url)
        {
            param.Add(KeyUrl, url);
            return param;
        }

        public static string GetUrl(this NavigationParameters param)
        {
            return param[KeyUrl] as string;
        }

        public static NavigationParameters SetAccountSettingMode(this NavigationParameters param, AccountSettingMode mode)
        {
            param.Add(KeyAccountSettingMode, mode);
            return param;
        }

        public static AccountSettingMode GetAccountSettingMode(this NavigationParameters param)
        {
            // Falls back to AccountSettingMode.Auto when no mode was set; a value under this key
            // that is not an AccountSettingMode makes the cast throw.
            if (param.ContainsKey(KeyAccountSettingMode))
            {
                return (AccountSettingMode)param[KeyAccountSettingMode];
            }
            return AccountSettingMode.Auto;
        }

        public static NavigationParameters SetLine1Number(this NavigationParameters param, string line1Number)
        {
            param.Add(KeyLine1Number, line1Number);
            return param;
        }

        public static string GetLine1Number(this NavigationParameters param)
        {
            return param[KeyLine1Number] as string;
        }

        public static NavigationParameters SetSubscriberId(this NavigationParameters param, string subscriberId)
        {
            param.Add(KeySubscriberId, subscriberId);
            return param;
        }

        public static string GetSubscriberId(this NavigationParameters param)
        {
            return param[KeySubscriberId] as string;
        }

        public static NavigationParameters SetServerConfigurationType(this NavigationParameters param, ServerConfigurationType type)
        {
            param.Add(KeyServerConfigurationType, type);
            return param;
        }

        public static ServerConfigurationType GetServerConfigurationType(this NavigationParameters param)
        {
            // Returns ServerConfigurationType.None when the key is absent, so callers can tell
            // that no type was set.
            if (param.ContainsKey(KeyServerConfigurationType))
            {
                return (ServerConfigurationType)param[KeyServerConfigurationType];
            }
            return ServerConfigurationType.None;
        }

        public static NavigationParameters SetLaunchType(this NavigationParameters param, string type)
        {
            param.Add(KeyLaunchType, type);
            return param;
        }

        public static string GetLaunchType(this NavigationParameters param)
        {
            return param[KeyLaunchType] as string;
        }

        public static bool HasLaunchType(this NavigationParameters param)
        {
            // Checks only that the key is present, so a launch type set to null still counts as
            // present.
            return param.ContainsKey(KeyLaunchType);
        }

        public static NavigationParameters SetReProv(this NavigationParameters param)
        {
            // The flag is stored as true, but IsReProv never reads the value back; only the key's
            // presence matters.
            param.Add(KeyReProv, true);
            return param;
        }

        public static bool IsReProv(this NavigationParameters param)
        {
            // True whenever the ReProv key exists, whatever value it holds.
            return param.ContainsKey(KeyReProv);
        }
    }
}
