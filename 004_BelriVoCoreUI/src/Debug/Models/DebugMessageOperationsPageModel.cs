/*
 * Fills the debug message operations menu with two navigation entries, one for the receive message
 * page and one for the dummy message page, appended to the inherited Items.
 */
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugMessageOperationsPageModel : DebugBaseMenuPageModel, IDebugMessageOperationsPageModel
	{
		public DebugMessageOperationsPageModel()
		{
		}

		protected override void InitializeItems()
		{
			var models = new[]
			{
				SettingItemModel.NavigationItem("Receive Message", "DebugReceiveMessagePage"),
				SettingItemModel.NavigationItem("Add Dummy Message", "DebugDummyMessagePage")
			};

			Items.AddRange(models);
		}
	}
}
