/*
 * Fills the debug main menu with five navigation entries, each pairing a label with a page name.
 * They are appended to the inherited Items in the order listed: settings, then account, folder,
 * message and other operations.
 */
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugMenuPageModel : DebugBaseMenuPageModel, IDebugMenuPageModel
	{
		public DebugMenuPageModel()
		{
		}

		protected override void InitializeItems()
		{
			var models = new[]
			{
				SettingItemModel.NavigationItem("Debug Settings", "DebugSettingsPage"),
				SettingItemModel.NavigationItem("Account Operations", "DebugAccountOperationsPage"),
				SettingItemModel.NavigationItem("Folder Operations", "DebugFolderOperationsPage"),
				SettingItemModel.NavigationItem("Message Operations", "DebugMessageOperationsPage"),
				SettingItemModel.NavigationItem("Other Operations", "DebugOtherOperationsPage")
			};

			Items.AddRange(models);
		}
	}
}
