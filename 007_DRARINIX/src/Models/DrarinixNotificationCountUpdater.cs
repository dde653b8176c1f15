using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.Models;
using DRARINIX.SideMenu;

namespace DRARINIX.Models
{
    /// <summary>
    /// The side menu's badge is the unread notification count of the carrier's side menu service.
    /// </summary>
    public class DrarinixNotificationCountUpdater : INotificationCountUpdater
    {
        private readonly ISideMenuService _sideMenuService;

        public DrarinixNotificationCountUpdater(ISideMenuService sideMenuService)
        {
            _sideMenuService = sideMenuService;
        }

        public Task<int> FetchNotificationCountAsync()
        {
            return _sideMenuService.LoadUnreadNotificationAsync();
        }

        public void SetSideMenuClosedAction(Action sideMenuClosed)
        {
            _sideMenuService.SideMenuClosed = sideMenuClosed;
        }
    }
}
