using System.Threading.Tasks;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Droid.Notification
{
    /// <summary>
    /// Folder notifications where the platform has no notification channels (Android 7.1 and
    /// older): nothing is kept and nothing is available.
    /// </summary>
    public class NullFolderNotificationService : IFolderNotificationService
    {
        public bool IsAvailable => false;

        public IFolderNotification Get(IFolder folder) => null;

        public Task<IFolderNotification> UpdateAsync(IFolder folder) => Task.FromResult<IFolderNotification>(null);

        public Task<IFolderNotification> CreateAsync(IFolder folder) => Task.FromResult<IFolderNotification>(null);

        public Task DeleteAsync(long folderId) => Task.CompletedTask;

        public Task DeleteGroupAsync(IAccount account) => Task.CompletedTask;

        public Task OnLocaleChanged() => Task.CompletedTask;

        public void OpenSettings(IFolderNotification notification)
        {
        }
    }
}
