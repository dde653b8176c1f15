/*
 * Fallback notification counter that reports a count of zero and ignores the side-menu-closed
 * callback it is given.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    public class DefaultNotificationCountUpdater : INotificationCountUpdater
    {
        public Task<int> FetchNotificationCountAsync()
        {
            return Task.FromResult(0);
        }

        public void SetSideMenuClosedAction(Action sideMenuClosed) { }
    }
}
