using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// Sends the number of unread messages in every account's inbox, as the folder list shows it (the server's count), to the platform's badge.
    /// </summary>
    public class UnreadMessageCountSender
    {
        public static UnreadMessageCountSender Instance { get; } = new UnreadMessageCountSender();

        public async Task SendCurrentUnreadMessageCountAsync()
        {
            var dataStore = new CommonDataStore();
            var unreadCount = 0;
            foreach (var account in await new AccountManager().GetAllAccountAsync())
            {
                unreadCount += (await dataStore.GetFolderListAsync(account)).Where(f => f.FolderType == FolderType.Inbox).Sum(f => f.RemoteUnreadCount);
            }
            DependencyManager.Instance.Container.Resolve<IPlatformUnreadSender>().SendUnreadMessageCountBroadcast(unreadCount);
        }
    }
}
