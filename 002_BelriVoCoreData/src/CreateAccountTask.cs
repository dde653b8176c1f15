/*
 * Inserts a new account on a worker thread. Under the cache lock it opens the encrypted account
 * database, assigns an id from DatabaseManager inside a write transaction, adds and commits the
 * object, clears the cache, and returns the stored record as AccountData.
 */
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウント作成タスク
    /// </summary>
    internal class CreateAccountTask : AccountTask
    {
        /// <summary>
        /// アカウント情報
        /// </summary>
        private AccountData _data { get; }

        /// <summary>
        /// コンストラクタを呼び出す
        /// </summary>
        /// <param name="encryptionKey">暗号化キー</param>
        /// <param name="data">アカウント情報</param>
        internal CreateAccountTask(
            byte[] encryptionKey, AccountData data) : base(encryptionKey)
        {
            _data = data;
        }

        /// <summary>
        /// タスク実行
        /// </summary>
        /// <returns>実行結果</returns>
        internal Task<AccountData> ExecuteAsync()
        {
            // Task.Run keeps the blocking lock wait and the database work off the caller's thread.
            return Task.Run(() =>
            {
                lock (AccountCache.GetLock())
                {
                    using (var realm = new AccountRealmFactory(EncryptionKey).GetInstance())
                    {
                        var accountObject = new AccountObject(_data);

                        using (var transaction = realm.BeginWrite())
                        {
                            // The id is chosen inside the same lock and transaction that adds the
                            // row, so two creates here cannot interleave between choosing an id
                            // and adding.
                            accountObject.AccountId = DatabaseManager.GetNextAccountId(realm);
                            // With update set to false the object is only inserted. A row with the
                            // same primary key makes Realm throw rather than overwrite it.
                            realm.Add(accountObject, false);
                            transaction.Commit();
                            // The cache is cleared only after Commit, so a failed commit leaves it
                            // matching the unchanged database.
                            AccountCache.ClearCache();
                        }

                        // The conversion happens while the realm is still open, because a managed
                        // object reads its values through it.
                        return accountObject.ToAccountData();
                    }
                }
            });
        }
    }
}
