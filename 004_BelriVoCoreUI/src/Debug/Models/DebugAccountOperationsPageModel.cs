/*
 * Supplies the debug account-operations menu with one navigation entry. The base Initialize clears
 * Items before calling InitializeItems, so the entry is rebuilt rather than duplicated on each
 * refresh.
 */
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Debug.Models
{
    public class DebugAccountOperationsPageModel : DebugBaseMenuPageModel,
        IDebugAccountOperationsPageModel
    {
        protected override void InitializeItems()
        {
            Items.AddRange(new[]
            {
                SettingItemModel.NavigationItem(
                    "Open Account Creation Page",
                    "AccountCreatePage",
                    null),
            });
        }
    }
}
