/*
 * Moves the messages in one account's local box into the primary account's local box.
 * GetLocalBoxAsync finds each account's LocalBox folder. MoveLocalMessageToPrimaryAccountAsync
 * then streams the source messages in batches and moves each batch with a blocking call on a
 * thread-pool task. It reports whether every batch moved in full.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common.Utility;
using DRARINIX.Account;
using DRARINIX.Common.Account;

namespace DRARINIX.Models
{
    public class AccountDeletionHelper
    {
        private const int MessageMoveCount = 15;

        private CommonDataStore _dataStore;
        private AccountManager _accountManager;

        public AccountDeletionHelper(CommonDataStore dataStore, AccountManager accountManager)
        {
            _dataStore = dataStore;
            _accountManager = accountManager;
        }

        public Task<bool> MoveLocalMessageToPrimaryAccountAsync(IAccount account)
        {
            return Task.Run(async () =>
            {
                var primaryAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);
                var primaryLocalBox = await this.GetLocalBoxAsync(primaryAccount);
                var sourceLocalBox = await this.GetLocalBoxAsync(account);

                // A missing local box on either side is reported as success, with nothing moved.
                if (sourceLocalBox == null || primaryLocalBox == null) { return true; }

                var isSuccess = true;
                var tcs = new TaskCompletionSource<bool>();

                // Batches hold up to 15 messages, so 40 messages arrive as 15, 15 and 10; the
                // completion source turns the stream's end or error into the result.
                _dataStore.GetMessageRx(account, sourceLocalBox.FolderId)
                    .Buffer(MessageMoveCount)
                    .Subscribe(
                        messagesInLocalBox =>
                        {
                            // Once a batch falls short, later batches are still received but
                            // skipped, and completion reports false.
                            if (!isSuccess) { return; }

                            var moveMessages = TaskUtil.GetResult(
                                () => _dataStore.MoveMessageAsync(account, messagesInLocalBox, primaryLocalBox, clearUidFlag: ClearUidFlag.Always));
                            // A batch counts as moved only when the store returns as many messages
                            // as were sent.
                            isSuccess =
                                moveMessages != null &&
                                moveMessages.Count() == messagesInLocalBox.Count();
                        }
                        , onError: _ => tcs.TrySetResult(false)
                        , onCompleted: () => tcs.TrySetResult(isSuccess));

                return await tcs.Task;
            });
        }

        internal async Task<IFolder> GetLocalBoxAsync(IAccount account)
        {
            // Returns null for a null account, a null folder list or no LocalBox folder; if there
            // are several, the first one listed wins.
            if (account == null) return null;
            var folders = await _dataStore.GetFolderListAsync(account).ConfigureAwait(false);
            return folders?.FirstOrDefault(arg => arg.FolderType == FolderType.LocalBox);
        }
    }
}
