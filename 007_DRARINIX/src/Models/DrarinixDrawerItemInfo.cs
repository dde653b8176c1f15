/*
 * Wraps a side menu item as a drawer entry in the vendor-specific group, keeping the original item
 * so it can be looked up again from the entry.
 */
using System.Linq;
using BelriVo.Core.UI.Models;
using DRARINIX.SideMenu;

namespace DRARINIX.Models
{
    public class DrarinixDrawerItemInfo : DrawerItemInfo
    {
        public ISideMenuItem SideMenuItem { get; set; }

        public static DrarinixDrawerItemInfo Create(ISideMenuItem item)
        {
            return new DrarinixDrawerItemInfo
            {
                GroupId = DrarinixDrawerItemProvider.VendorSpecificGroupId,
                SideMenuItem = item,
                Id = item.Id,
                Icon = item.LightIconUrl,
                Title = item.AppName,
                Description = item.NotificationTextList.FirstOrDefault(),
                NotificationCount = item.UnreadNotificationCount,
            };
        }
    }
}
