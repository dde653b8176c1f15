/*
 * When the main page appears, loads every account and asks the sync behavior to check them for new
 * messages, on a thread-pool task.
 */
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Dependency;
using System;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Dependency
{
    public class DrarinixSyncMessageOnMainPageAppeared : ISyncMessageOnMainPageAppeared
    {
        private AccountManager _accountManager { get; }

        private ISyncBehavior _syncMessageBehavior { get; }

        /// <summary>
        /// Resolves ISyncBehavior from DependencyManager's Unity container, so ISyncBehavior must
        /// be registered before this constructor runs, or the resolve fails.
        /// </summary>
        public DrarinixSyncMessageOnMainPageAppeared()
        {
            _accountManager = new AccountManager();
            _syncMessageBehavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
        }

        /// <summary>
        /// Takes both collaborators directly and does not use the container.
        /// </summary>
        public DrarinixSyncMessageOnMainPageAppeared(AccountManager accountManager, ISyncBehavior syncBehavior)
        {
            _accountManager = accountManager;
            _syncMessageBehavior = syncBehavior;
        }

        /// <summary>
        /// Returns at once without waiting for the task to finish. The Task is not kept, so the
        /// caller sees neither completion nor exceptions.
        /// </summary>
        public void SyncMessage()
        {
            Task.Run(async () =>
            {
                var accountList = await _accountManager.GetAllAccountAsync();
                // Runs only after the account list has loaded.
                _syncMessageBehavior.CheckNewMessageOnMainPageAppeared(accountList);
            });
        }
    }
}
