using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// Sends the number of unread messages in every account's inbox to the platform's badge.
    /// </summary>
    public class UnreadMessageCountSender
    {
        public static UnreadMessageCountSender Instance { get; } = new UnreadMessageCountSender();

        public async Task SendCurrentUnreadMessageCountAsync()
        {
            var dataStore = new CommonDataStore();
            var folderIds = new System.Collections.Generic.List<long>();
            foreach (var account in await new AccountManager().GetAllAccountAsync())
            {
                folderIds.AddRange((await dataStore.GetFolderListAsync(account)).Where(f => f.FolderType == FolderType.Inbox).Select(f => f.FolderId));
            }
            var unreadCount = (await dataStore.GetFolderMessageCountListAsync(folderIds)).Sum(c => c.UnreadCount);
            DependencyManager.Instance.Container.Resolve<IPlatformUnreadSender>().SendUnreadMessageCountBroadcast(unreadCount);
        }
    }
}
