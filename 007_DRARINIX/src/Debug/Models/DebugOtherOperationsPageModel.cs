/*
 * Extends the shared debug other-operations menu: after the base class adds its items, two
 * navigation entries are appended that open the push sender and update-message-worker pages.
 */
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace DRARINIX.Debug.Models
{
    public class DebugOtherOperationsPageModel : BelriVo.Core.UI.Debug.Models.DebugOtherOperationsPageModel
    {
        protected override void InitializeItems()
        {
            base.InitializeItems();
            Items.AddRange(new[] {
                SettingItemModel.NavigationItem("Push Sender", "DebugPushSenderPage"),
                SettingItemModel.NavigationItem("Start Update Message Worker", "DebugUpdateMessageWorkerPage") });
        }
    }
}
