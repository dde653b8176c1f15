using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace DRARINIX.Common.Protocol.Imap4
{
    /// <summary>
    /// The polling setting and period of address portability, kept in the core's settings data.
    /// </summary>
    public static class AddressPortabilitySettings
    {
        public static async Task<PollingSettingType> GetPollingSettingAsync()
        {
            return (await new CommonDataStore().GetSettingsDataAsync()).PollingSetting;
        }

        public static async Task<int> GetPollingPeriodAsync()
        {
            return (await new CommonDataStore().GetSettingsDataAsync()).PollingPeriod;
        }

        public static Task SetPollingSettingAsync(PollingSettingType type)
        {
            var store = new CommonDataStore();
            return store.UpdateSettingsDataAsync(store.GetSettingContainerBuilder().PollingSetting(type).Build());
        }

        public static Task SetPollingPeriodAsync(int period)
        {
            var store = new CommonDataStore();
            return store.UpdateSettingsDataAsync(store.GetSettingContainerBuilder().PollingPeriod(period).Build());
        }
    }
}
