/*
 * Fills the debug other operations menu with three navigation entries. They lead to the font size
 * check, system info and analytics event pages and are appended to the inherited Items in that
 * order.
 */
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugOtherOperationsPageModel : DebugBaseMenuPageModel, IDebugOtherOperationsPageModel
	{
		public DebugOtherOperationsPageModel()
		{
		}

		protected override void InitializeItems()
		{
			var models = new[]
			{
				SettingItemModel.NavigationItem("Check Font Size", "DebugFontSizeCheckPage"),
				SettingItemModel.NavigationItem("Dump System Info", "DebugSystemInfoPage"),
				SettingItemModel.NavigationItem("Send Analytics Events", "DebugAnalyticsPage"),
			};

			Items.AddRange(models);
		}
	}
}
