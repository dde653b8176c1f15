/*
 * Supplies three address-portability URLs from default shared preferences, falling back to a new
 * AddressPortabilitySetting's value when a key is missing or empty. Each setter stores a non-empty
 * URL or removes the key, so clearing a value restores the fallback. Every get reads preferences
 * afresh, so it sees a setter's change at once.
 */
using Android.App;
using Android.Content;
using Android.Preferences;
using DRARINIX.Settings;

namespace DRARINIX.Common.Droid.Settings
{
    public class DebugAddressPortabilitySetting : IAddressPortabilitySetting
    {
        private const string PrefKeyRegistrationUrl = "custom_address_portability_registration_url";
        private const string PrefKeyMyPageUrl = "custom_address_portability_mypage_url";
        private const string PrefKeyReProvUrl = "custom_address_portability_reprov_url";

        /// <summary>
        /// Only the application context is kept, so this object does not hold an activity alive.
        /// </summary>
        private readonly Context _context;

        public string RegistrationUrl
        {
            get
            {
                // The null default and IsNullOrEmpty treat a missing key and a stored empty string
                // the same way.
                string registrationUrl = PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyRegistrationUrl, null);
                if (string.IsNullOrEmpty(registrationUrl))
                {
                    // Every fallback read builds a new AddressPortabilitySetting.
                    AddressPortabilitySetting setting = new AddressPortabilitySetting();
                    return setting.RegistrationUrl;
                }
                else
                {
                    return registrationUrl;
                }
            }
        }

        public string MyPageUrl
        {
            get
            {
                string myPageUrl = PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyMyPageUrl, null);
                if (string.IsNullOrEmpty(myPageUrl))
                {
                    AddressPortabilitySetting setting = new AddressPortabilitySetting();
                    return setting.MyPageUrl;
                }
                else
                {
                    return myPageUrl;
                }
            }
        }

        public string ReProvUrl
        {
            get
            {
                string reProvUrl = PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyReProvUrl, null);
                if (string.IsNullOrEmpty(reProvUrl))
                {
                    AddressPortabilitySetting setting = new AddressPortabilitySetting();
                    return setting.ReProvUrl;
                }
                else
                {
                    return reProvUrl;
                }
            }
        }

        public DebugAddressPortabilitySetting(Context context)
        {
            _context = context.ApplicationContext;
        }

        public void SetRegistrationUrl(string url)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
            // Null or empty removes the key, which makes the getter fall back again, rather than
            // storing an empty string.
            if (!string.IsNullOrEmpty(url))
            {
                editor.PutString(PrefKeyRegistrationUrl, url);
            }
            else
            {
                editor.Remove(PrefKeyRegistrationUrl);
            }
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background.
            editor.Apply();
        }

        public void SetMyPageUrl(string url)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
            if (!string.IsNullOrEmpty(url))
            {
                editor.PutString(PrefKeyMyPageUrl, url);
            }
            else
            {
                editor.Remove(PrefKeyMyPageUrl);
            }
            editor.Apply();
        }

        public void SetReProvUrl(string url)
        {
            var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
            if (!string.IsNullOrEmpty(url))
            {
                editor.PutString(PrefKeyReProvUrl, url);
            }
            else
            {
                editor.Remove(PrefKeyReProvUrl);
            }
            editor.Apply();
        }
    }
}
