using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// Checks every account for new messages in the background when the main page appears.
    /// </summary>
    public class BelriVoSyncMessageOnMainPageAppeared : ISyncMessageOnMainPageAppeared
    {
        private AccountManager _accountManager { get; }

        private ISyncBehavior _syncMessageBehavior { get; }

        public BelriVoSyncMessageOnMainPageAppeared()
            : this(new AccountManager(), DependencyManager.Instance.Container.Resolve<ISyncBehavior>())
        {
        }

        public BelriVoSyncMessageOnMainPageAppeared(AccountManager accountManager, ISyncBehavior syncBehavior)
        {
            _accountManager = accountManager;
            _syncMessageBehavior = syncBehavior;
        }

        public void SyncMessage()
        {
            // Not awaited: the caller returns at once and a failure stays inside the task.
            Task.Run(async () =>
            {
                var accountList = await _accountManager.GetAllAccountAsync();
                _syncMessageBehavior.CheckNewMessageOnMainPageAppeared(accountList);
            });
        }
    }
}
