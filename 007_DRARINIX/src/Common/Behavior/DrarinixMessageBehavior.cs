/*
 * Changes how old messages are archived. For a DRARINIX account whose target is the cloud backup
 * folder, no messages are moved. Instead, the account's folders of that type are read from the
 * data store and handed to the protocol task manager as a new-message receive with the
 * DRARINIX_Backup trigger. Every other account or target falls through to the base move. The store
 * and account manager can be passed in or created, and all constructors end in the two-argument
 * one.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using Unity;

namespace DRARINIX.Common.Behavior
{
    internal class DrarinixMessageBehavior : MessageBehavior, IDrarinixMessageBehavior
    {
        #region プロパティ

        /// <summary>
        /// データストア
        /// </summary>
        private CommonDataStore _store { get; }

        /// <summary>
        /// アカウントマネージャ
        /// </summary>
        private AccountManager _accountManager { get; }

        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// Creates a new data store and account manager for each instance.
        /// </summary>
        public DrarinixMessageBehavior()
            : this(new CommonDataStore(), new AccountManager())
        {
        }
        #endregion

        #region internalコンストラクタ

        internal DrarinixMessageBehavior(CommonDataStore store)
            : this(store, new AccountManager())
        {
        }

        /// <summary>
        /// テスト用コンストラクタ
        /// </summary>
        internal DrarinixMessageBehavior(AccountManager manager)
            : this(new CommonDataStore(), manager)
        {
        }

        /// <summary>
        /// Both dependencies are set only here, and the get-only properties keep them fixed for the
        /// life of the instance.
        /// </summary>
        internal DrarinixMessageBehavior(CommonDataStore store, AccountManager manager)
        {
            _store = store;
            _accountManager = manager;
        }
        #endregion

        public override Task MoveOldMessagesAsync(
            IAccount account,
            int numOfExpireDay,
            long fromFolderId,
            FolderType toFolder)
        {
            // 非同期実行
            return Task.Run(async () =>
            {
                // Only a DRARINIX account archiving into the cloud backup folder leaves the base
                // move. Every other account or target moves old messages as usual.
                if (account.ProtocolType != ProtocolType.DRARINIX || toFolder != FolderType.DRARINIX_CLOUD_BACKUP)
                {
                    await base.MoveOldMessagesAsync(account, numOfExpireDay, fromFolderId, toFolder);
                }
                else
                {
                    // This path runs synchronously inside the Task.Run and ignores numOfExpireDay
                    // and fromFolderId.
                    this.SyncOldMessageAsync(account, toFolder);
                }
            });
        }

        private void SyncOldMessageAsync(IAccount account, FolderType toFolder)
        {
            // Only folders whose type equals toFolder are kept, so if the account has none, an
            // empty list is passed on.
            var folders = TaskUtil.GetResult(() => _store.GetFolderListAsync(account)).Where(x => x.FolderType == toFolder).ToList();
            // The trigger type marks this receive as a backup sync rather than an ordinary fetch.
            ProtocolTaskManager.ReceiveNewMessage(account, folders, null, TriggerType.DRARINIX_Backup);
        }
    }
}
