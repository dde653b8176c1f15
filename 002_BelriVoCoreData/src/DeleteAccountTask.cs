/*
 * Deletes one account by id under the cache lock and reports the deleted id, or -1 when no account
 * has that id. Unlike the other account tasks, the work runs synchronously on the calling thread
 * inside Execute. Execute returns an already completed or faulted task, which ExecuteAsync awaits.
 */
using BelriVo.Core.Data.Models;
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウント削除タスク
    /// </summary>
    internal class DeleteAccountTask : AccountTask
    {
        /// <summary>
        /// アカウントID
        /// </summary>
        private int AccountId { get; }

        /// <summary>
        /// コンストラクタを呼び出す
        /// </summary>
        /// <param name="encryptionKey">暗号化キー</param>
        /// <param name="accountId">削除するアカウントのアカウントID</param>
        internal DeleteAccountTask(
            byte[] encryptionKey, int accountId) : base(encryptionKey)
        {
            AccountId = accountId;
        }

        /// <summary>
        /// タスク実行
        /// </summary>
        /// <returns>実行結果</returns>
        internal async Task<int> ExecuteAsync()
        {
            // Awaiting the faulted task rethrows any exception that Execute captured.
            return await Execute();
        }

        /// <summary>
        /// データベースを実行
        /// </summary>
        /// <returns>実行結果</returns>
        private Task<int> Execute()
        {
            try
            {
                lock (AccountCache.GetLock())
                {
                    using (var realm = new AccountRealmFactory(EncryptionKey).GetInstance())
                    {
                        // This stays -1 when the id is not found.
                        var deletedAccountId = -1;

                        using (var transaction = realm.BeginWrite())
                        {
                            var accountObject = realm.Find<AccountObject>(AccountId);

                            // When nothing matches, the transaction is disposed without Commit and
                            // the cache is left as it is.
                            if (accountObject != null)
                            {
                                accountObject.RemoveFromRealm(realm);
                                deletedAccountId = AccountId;
                                transaction.Commit();
                                // The cache is cleared after Commit, so the next list read reloads
                                // without the removed account.
                                AccountCache.ClearCache();
                            }
                        }

                        return Task.FromResult(deletedAccountId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from opening the database, the lookup or the commit come back as a
                // faulted task instead of being thrown from the call.
                return Task.FromException<int>(ex);
            }
        }
    }
}
