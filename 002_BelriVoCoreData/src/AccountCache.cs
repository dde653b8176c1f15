/*
 * Keeps one process-wide list of AccountData in a private singleton whose instance is also the
 * lock object. The account tasks take that lock, read or refill the list, and clear it after each
 * committed write so that the next read reloads from the database. These static methods do no
 * locking themselves, so callers must hold GetLock() around them.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウントのキャッシュ
    /// </summary>
    internal class AccountCache
    {
        /// <summary>
        /// キャッシュのロックオブジェクトを返す
        /// </summary>
        /// <returns>ロックオブジェクト</returns>
        internal static object GetLock()
        {
            // The singleton is the monitor. The account tasks lock on it so that cache access and
            // database work run one at a time.
            return sInstance;
        }

        /// <summary>
        /// アカウントキャッシュを取得する
        /// </summary>
        /// <returns>キャッシュされたアカウント情報のリスト</returns>
        internal static IList<AccountData> GetAccountCache()
        {
            // ToList builds a new list, so callers who add or remove items leave the cached list
            // unchanged. Each entry is rebuilt through AccountObject and ToAccountData.
            return sInstance._accountData.Select(x => new AccountObject(x)).Select(x => x.ToAccountData()).ToList();
        }

        /// <summary>
        /// アカウントのキャッシュをクリア
        /// </summary>
        internal static void ClearCache()
        {
            sInstance._accountData.Clear();
        }

        /// <summary>
        /// アカウントのキャッシュを上書き
        /// </summary>
        /// <param name="accountList">キャッシュする情報</param>
        internal static void SetAccountCache(IList<AccountData> accountList)
        {
            // Clearing before adding means the cache holds only the given accounts. An empty list
            // leaves it empty, which GetAccountListTask treats as not loaded.
            sInstance._accountData.Clear();

            foreach (var account in accountList)
            {
                sInstance._accountData.Add(account);
            }
        }

        /// <summary>
        /// アカウント情報を格納するリスト
        /// </summary>
        private IList<AccountData> _accountData { get; set; } = new List<AccountData>();

        private static AccountCache sInstance { get; } = new AccountCache();
    }
}
