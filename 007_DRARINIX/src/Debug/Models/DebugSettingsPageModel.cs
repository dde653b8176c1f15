using BelriVo.Core.UI.Models.Setting;

namespace DRARINIX.Debug.Models
{
    /// <summary>
    /// The core's debug settings, with the carrier's debug pages that no other menu leads to.
    /// </summary>
    public class DebugSettingsPageModel : BelriVo.Core.UI.Debug.Models.DebugSettingsPageModel
    {
        protected override void InitializeItems()
        {
            base.InitializeItems();
            Items.Add(SettingItemModel.NavigationItem("Initial Settings", "DebugInitialSettingPage"));
            Items.Add(SettingItemModel.NavigationItem("Report Junk Address Settings", "DebugImapReportJunkAddressSettingPage"));
        }
    }
}
