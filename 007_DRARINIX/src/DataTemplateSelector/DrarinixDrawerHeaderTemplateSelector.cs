using BelriVo.Core.UI.DataTemplateSelector;

namespace DRARINIX.DataTemplateSelector
{
    /// <summary>
    /// Drawer group headers: every group uses DefaultHeaderTemplate.
    /// </summary>
    public class DrarinixDrawerHeaderTemplateSelector : DrawerHeaderTemplateSelector
    {
    }
}
