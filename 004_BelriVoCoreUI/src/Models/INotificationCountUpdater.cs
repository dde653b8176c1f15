/*
 * Declares an async notification-count fetch and a setter for a side-menu-closed callback.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    public interface INotificationCountUpdater
    {
        Task<int> FetchNotificationCountAsync();
        void SetSideMenuClosedAction(Action sideMenuClosed);
    }
}
