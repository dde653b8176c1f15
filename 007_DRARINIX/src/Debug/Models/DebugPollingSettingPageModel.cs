/*
 * Builds a debug menu with two items for the polling behavior kept in AddressPortabilitySettings:
 * a choice among Ignore, Enable and Disable, and a free-text period in minutes. InitializeItems
 * blocks on the async builder, which reads the stored values to fill each item's detail text.
 * Choosing an option or saving the editor writes the new value back and then refreshes the shown
 * detail. The period handler relies on the PollingPeriod field that the builder assigns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;
using DRARINIX.Common.Protocol.Imap4;
using BelriVo.Core.UI.Resources;
using Prism.Commands;
using BelriVo.Core.Logging;
using BelriVo.Core.DataStore;

namespace DRARINIX.Debug.Models
{
    public class DebugPollingSettingPageModel : DebugBaseMenuPageModel, IDebugPollingSettingPageModel
    {
        private SettingItemModel PollingPeriod;

        public DebugPollingSettingPageModel()
        {
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        protected override void InitializeItems()
        {
            // Runs the async builder synchronously through TaskUtil, so Items is filled before
            // initialization returns.
            var settingItems = TaskUtil.GetResult<IList<SettingItemModel>>(GetPollingSettingItemAsync);
            Items.AddRange(settingItems);
        }

        /// <summary>
        /// It returns the choices of the polling setting.
        /// </summary>
        /// <returns></returns>
        private Func<Task<IList<ChoiceItemModel>>> GetPollingSettingAsync()
        {
            Func<Task<IList<ChoiceItemModel>>> GetItems =
                () => Task.FromResult((IList<ChoiceItemModel>)new List<ChoiceItemModel>
                {
                    // These numeric values are cast to int? and passed to
                    // PollingSettingTypeUtil.ToPollingSettingType on selection, so they must stay
                    // in step with that conversion.
                    new ChoiceItemModel("Ignore",0),
                    new ChoiceItemModel("Enable",1),
                    new ChoiceItemModel("Disable",2)
                });

            return GetItems;
        }

        /// <summary>
        /// It returns a list of setting item.
        /// </summary>
        /// <returns></returns>
        private async Task<IList<SettingItemModel>> GetPollingSettingItemAsync()
        {
            var items = new List<SettingItemModel>();

            var item = SettingItemModel.ChoiceItems("Polling Setting", GetPollingSettingAsync(), SelectedPollingItemAsync);

            var registerdPollingSetting = await AddressPortabilitySettings.GetPollingSettingAsync();
            // A stored value outside these three cases leaves the detail text unset.
            switch (registerdPollingSetting)
            {
                case PollingSettingType.ENABLED:
                    item.UpdateDetail("Enable");
                    break;
                case PollingSettingType.DISABLED:
                    item.UpdateDetail("Disable");
                    break;
                case PollingSettingType.IGNORED:
                    item.UpdateDetail("Ignore");
                    break;
            }
            items.Add(item);


            // The editor's save command forwards the entered text to SavePollingIntervalAsync, and
            // the item is kept in a field so that handler can refresh its detail later.
            PollingPeriod = SettingItemModel.EditorDialogItem("Polling Period", "Polling Period", AppResources.OK, AppResources.Cancel, new DelegateCommand<BelriVo.Core.UI.Services.EditorAlertResult>(async obj => { await SavePollingIntervalAsync(obj.EntryValue); }), null, 10, "minutes");
            var registeredPollingPeriod = await AddressPortabilitySettings.GetPollingPeriodAsync();
            PollingPeriod.UpdateDetail(registeredPollingPeriod.ToString() ?? "");
            items.Add(PollingPeriod);


            return items;
        }

        /// <summary>
        /// It's called when the pulling setting item is selected.
        /// </summary>
        /// <param name="settingItemModel"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task SelectedPollingItemAsync(SettingItemModel settingItemModel, ChoiceItemModel item)
        {
            // The mapped setting is stored first, and the detail is updated only after the write
            // completes, so a failed write leaves the old label in place.
            await AddressPortabilitySettings.SetPollingSettingAsync(
                PollingSettingTypeUtil.ToPollingSettingType((int?) item.ItemValue));
            settingItemModel.UpdateDetail(item.ItemTitle);
        }

        /// <summary>
        /// It's called when the pulling interval setting item is saved.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task SavePollingIntervalAsync(string value)
        {
            // Input such as "abc", an empty string or a number beyond int range makes Int32.Parse
            // throw; the catch then logs and shows a message, and neither the stored period nor
            // the detail changes. A failure inside SetPollingPeriodAsync is reported the same way.
            try
            {
                await AddressPortabilitySettings.SetPollingPeriodAsync(Int32.Parse(value));
                PollingPeriod.UpdateDetail(value);
            }
            catch (Exception)
            {
                Logging.Error("mail", "Cannot parse number");
                QLMessage.Show("Cannot parse number");
            }
        }
    }
}
