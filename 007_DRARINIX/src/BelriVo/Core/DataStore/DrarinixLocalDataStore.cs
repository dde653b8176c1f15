/*
 * Decorates an inner data store so that settings, filter and folder changes also record a backup
 * update time. Each overridden mutation calls the base implementation first. If something actually
 * changed, it then writes a fresh backup info record through the private UpdateBackupInfoAsync.
 * Settings reads force the ads flag off. The folder and filter builders are always put into
 * non-group mode.
 */
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data;
using BelriVo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.DataStore
{
    public class DrarinixLocalDataStore : BaseDataStore
    {
        public DrarinixLocalDataStore(IDataStore store) : base(store) { }

        public override async Task<ISettings> UpdateSettingsDataAsync(ISettingsContainer settingsContainer)
        {
            // The snapshot is taken before the update so the external-image flag can be compared;
            // reading afterwards would always match. It goes through the override below, so
            // IsShowAds is already false here.
            var settingData = await GetSettingsDataAsync();
            var ret = await base.UpdateSettingsDataAsync(settingsContainer);
            // Only a change to the external-image setting refreshes the backup time; other setting
            // changes do not.
            if (settingData.IsLoadExternalImage != ret.IsLoadExternalImage)
            {
                await UpdateBackupInfoAsync();
            }
            return ret;
        }

        public override async Task<ISettings> GetSettingsDataAsync()
        {
            // The settings are converted to a mutable data form, changed, and wrapped again. As a
            // result, every caller sees IsShowAds as false, whatever is stored.
            var settings = (await base.GetSettingsDataAsync()).ToSettingsData();
            settings.IsShowAds = false;
            return new LocalSettings(settings);
        }

        public override async Task<IFilter> CreateFilterAsync(IFilter filter)
        {
            var ret = await base.CreateFilterAsync(filter);
            await UpdateBackupInfoAsync();
            return ret;
        }

        public override async Task DeleteFilterAsync(IFilter filter)
        {
            await base.DeleteFilterAsync(filter);
            await UpdateBackupInfoAsync();
        }

        public override async Task<IFilter> UpdateFilterAsync(IFilter filter)
        {
            var ret = await base.UpdateFilterAsync(filter);
            await UpdateBackupInfoAsync();
            return ret;
        }

        public override async Task<IList<IFolder>> CreateFolderAsync(IList<IFolder> data, bool syncRemote = false)
        {
            var result = await base.CreateFolderAsync(data, syncRemote);
            // An empty result means nothing was created, so the backup time is left alone. The
            // same rule holds for delete (no folder ids), rename (null result) and update below.
            if (result.Any())
            {
                await UpdateBackupInfoAsync();
            }
            return result;
        }

        public override async Task<DeleteFolderResult> DeleteFolderAsync(IList<long> folderIds, bool syncRemote = false)
        {
            var result = await base.DeleteFolderAsync(folderIds, syncRemote);
            if (result.FolderIds.Any())
            {
                await UpdateBackupInfoAsync();
            }
            return result;
        }

        public override async Task<IFolder> RenameFolderAsync(IFolder folder, string newFolderName, bool syncRemote = false)
        {
            var result = await base.RenameFolderAsync(folder, newFolderName, syncRemote);
            if (result != null)
            {
                await UpdateBackupInfoAsync();
            }
            return result;
        }

        public override async Task<IList<IFolder>> UpdateFolderAsync(IEnumerable<IFolderUpdateContainer> folderContainer)
        {
            var result = await base.UpdateFolderAsync(folderContainer);
            if (result.Any())
            {
                await UpdateBackupInfoAsync();
            }
            return result;
        }

        public override IFolderBuilder GetFolderBuilder(IAccount account)
        {
            return base.GetFolderBuilder(account).IsMailGroupMode(false);
        }

        public override IFilterBuilder GetFilterBuilder(IFilter srcFilter = null)
        {
            return base.GetFilterBuilder(srcFilter).IsMailGroupMode(false);
        }

        /// <summary>
        /// Stamps the current local time, converted by DateTimeUtil to Unix milliseconds, as the
        /// target's last update date. It then stores it through the overload that takes a backup
        /// info object.
        /// </summary>
        private async Task UpdateBackupInfoAsync()
        {
            var backupInfoData = new BackupInfoData();
            backupInfoData.TargetLastUpdateDate = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
            await UpdateBackupInfoAsync(new LocalBackupInfo(backupInfoData));
        }
    }
}
