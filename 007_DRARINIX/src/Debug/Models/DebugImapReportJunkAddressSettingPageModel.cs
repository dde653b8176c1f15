using System;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace DRARINIX.Debug.Models
{
    /// <summary>
    /// Settings are read and written through a CommonDataStore made by this model; Dispose releases
    /// nothing.
    /// </summary>
    public class DebugImapReportJunkAddressSettingPageModel : IDebugImapReportJunkAddressSettingPageModel, IDisposable
    {
        private static readonly string SPAM_MAIL_SERVER_ADDRESS = "junk-report@mail.example";

        private CommonDataStore _dataStore;

        public DebugImapReportJunkAddressSettingPageModel()
        {
            _dataStore = new CommonDataStore();
        }

        /// <summary>
        /// Update the report destination (迷惑メール報告先 in Japanese) address.
        /// </summary>
        /// <param name="address">Target address.</param>
        public async Task UpdateAddress(string address)
        {
            // The builder starts from the data store, and only the report address is set before
            // the container is saved.
            var builder = _dataStore.GetSettingContainerBuilder()
                .ReportJunkDistinationAddress(address);
            var container = builder.Build();
            await _dataStore.UpdateSettingsDataAsync(container);
        }

        /// <summary>
        /// Update the report destination address to the default value.
        /// </summary>
        public async Task SetDefaultAddress()
        {
            // Same path as UpdateAddress, but with the fixed default address so the setting can be
            // reset without typing it.
            var builder = _dataStore.GetSettingContainerBuilder()
                .ReportJunkDistinationAddress(SPAM_MAIL_SERVER_ADDRESS);
            var container = builder.Build();
            await _dataStore.UpdateSettingsDataAsync(container);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Get the report destination address saved in `DataStore`.
        /// </summary>
        /// <returns>ReportJunkDistinationAddress.</returns>
        public async Task<string> GetReportJunkAddress()
        {
            // This returns whatever the store holds, which may differ from the default if
            // UpdateAddress was used.
            var container = await _dataStore.GetSettingsDataAsync();
            return container.ReportJunkDistinationAddress;
        }
    }
}
