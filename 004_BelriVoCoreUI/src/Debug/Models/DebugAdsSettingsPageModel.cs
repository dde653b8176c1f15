/*
 * Binds a debug "show ads" switch to the stored settings. Initialize first loads the saved flag
 * into IsShowAds and then subscribes, so the loaded value is already in place. From then on, each
 * change rebuilds the settings through the store's builder and awaits the update.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Debug.Models
{
    public class DebugAdsSettingsPageModel : IDebugAdsSettingsPageModel
    {
        private const string LogTag = nameof(DebugAdsSettingsPageModel);

        private CommonDataStore _dataStore;

        public async Task Initialize(CommonDataStore dataStore)
        {
            _dataStore = dataStore;
            var settings = await _dataStore.GetSettingsDataAsync();
            IsShowAds.Value = settings.IsShowAds;

            IsShowAds.Subscribe(async arg =>
            {
                var builder = _dataStore.GetSettingContainerBuilder()
                    .IsShowAds(arg);
                await _dataStore.UpdateSettingsDataAsync(builder.Build());
            });
        }

        public ReactiveProperty<bool> IsShowAds { get; } = new ReactiveProperty<bool>();
    }
}
