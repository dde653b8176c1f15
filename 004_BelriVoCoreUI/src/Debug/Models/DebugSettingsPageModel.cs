/*
 * Fills the debug settings menu with a switch for receiving only headers, bound to a new
 * CommonDataStore and created through TaskUtil.GetResult. It is followed by navigation entries for
 * the ads settings and update information settings pages.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugSettingsPageModel : DebugBaseMenuPageModel, IDebugSettingsPageModel
	{
		public DebugSettingsPageModel()
		{
		}

		protected override void InitializeItems()
		{
			var dataStore = new CommonDataStore();
			var models = new[]
			{
				TaskUtil.GetResult(() => SettingItemModel.SwitchingItem("Receive Only Header", SettingsSwitchType.IsReceiveOnlyHeader, dataStore)),

				SettingItemModel.NavigationItem("Ads Settings", "DebugAdsSettingsPage"),
				SettingItemModel.NavigationItem("Update Information Settings", "DebugUpdateInfoSettingsPage")
			};

			Items.AddRange(models);
		}
	}
}
