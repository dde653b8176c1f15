/*
 * Resolves the base address for update information. It returns the testing address from the stored
 * notify settings when testing is enabled, and otherwise the subclass's BaseUrl.
 */
using BelriVo.Core.DataStore;
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior
{
    public abstract class AbstractUpdateInformationBehavior
    {
        #region Const
        public const string CommonInformationPath = "C02B6235AC8B94CE169889DE04F78464FEFAC96A839E84AB37308D0D418C6E4C.txt";
        public const string InformationPathForEachDevice = "{model}_{version}_Update.txt";
        #endregion

        #region Property
        protected abstract string BaseUrl { get; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Reads the setting from the data store on every call rather than caching it, so the
        /// result always follows the stored setting.
        /// </summary>
        public virtual async Task<string> GetBaseUrlAsync(CommonDataStore dataStore)
        {
            var notifySetting = await dataStore.GetNotifyUpdateSettingAsync();
            if (notifySetting.IsUsedTestingSetting)
            {
                return notifySetting.CommonUrl;
            }
            return BaseUrl;
        }
        #endregion
    }
}
