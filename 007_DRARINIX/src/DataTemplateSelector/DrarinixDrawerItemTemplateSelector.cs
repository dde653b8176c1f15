using BelriVo.Core.UI.DataTemplateSelector;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Models;
using Xamarin.Forms;

namespace DRARINIX.DataTemplateSelector
{
    /// <summary>
    /// The side menu's apps (the vendor-specific group) get DrarinixItemTemplate, with their
    /// description; every other drawer item gets DefaultItemTemplate.
    /// </summary>
    public class DrarinixDrawerItemTemplateSelector : DrawerItemTemplateSelector
    {
        public DataTemplate DrarinixItemTemplate { get; set; }

        protected override DataTemplate GetItemTemplate(DrawerItem item)
        {
            return item.GroupId == DrarinixDrawerItemProvider.VendorSpecificGroupId ? DrarinixItemTemplate : base.GetItemTemplate(item);
        }
    }
}
