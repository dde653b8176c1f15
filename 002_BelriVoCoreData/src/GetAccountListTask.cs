/*
 * Returns the account list on a worker thread. When the cache has entries it serves them from
 * AccountCache; otherwise it loads every AccountObject from the encrypted database and stores the
 * result in the cache. All of this happens under the cache lock.
 */
using BelriVo.Core.Data.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウントリスト取得タスク
    /// </summary>
    internal class GetAccountListTask : AccountTask
    {
        /// <summary>
        /// コンストラクタを呼び出す
        /// </summary>
        /// <param name="encryptionKey">暗号化キー</param>
        internal GetAccountListTask(
            byte[] encryptionKey) : base(encryptionKey)
        {
        }

        /// <summary>
        /// タスク実行
        /// </summary>
        /// <returns>実行結果</returns>
        internal Task<IList<AccountData>> ExecuteAsync()
        {
            return Task.Run<IList<AccountData>>(() =>
            {
                lock (AccountCache.GetLock())
                {
                    var cachedList = AccountCache.GetAccountCache();

                    // An empty cache counts as not loaded, so with zero stored accounts every call
                    // queries the database again.
                    if (cachedList.Any())
                    {
                        return cachedList;
                    }

                    using (var realm = new AccountRealmFactory(EncryptionKey).GetInstance())
                    {
                        // The first ToList reads all results while the realm is open, and each
                        // object is then turned into AccountData.
                        var accountList =
                            realm.All<AccountObject>()
                                .ToList()
                                .Select(x => x.ToAccountData()).ToList();

                        // The cache copies the entries into its own list, so the caller's list is
                        // separate from the cached one, though the AccountData items are shared.
                        AccountCache.SetAccountCache(accountList);
                        return accountList;
                    }
                }
            });
        }
    }
}
