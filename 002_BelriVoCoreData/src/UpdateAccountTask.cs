/*
 * Overwrites a stored account with the values in an AccountData on a worker thread. Under the
 * cache lock it opens the encrypted database and a write transaction, finds the account by
 * AccountId, copies the editable fields onto it, commits, clears the cache, and returns the
 * updated record. It returns null when no account has that id.
 */
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウント更新タスク
    /// </summary>
    internal class UpdateAccountTask : AccountTask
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
        internal UpdateAccountTask(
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
            return Task.Run(() =>
            {
                lock (AccountCache.GetLock())
                {
                    // The two usings nest, so the transaction is disposed before the realm, and
                    // any exit without Commit discards the changes.
                    using (var realm = new AccountRealmFactory(EncryptionKey).GetInstance())
                    using (var transaction = realm.BeginWrite())
                    {
                        // Find looks the row up by primary key. The AccountId in _data selects
                        // which account changes and is never itself overwritten.
                        var accountObject = realm.Find<AccountObject>(_data.AccountId);

                        if (accountObject == null)
                        {
                            // Returning here disposes the uncommitted transaction, so nothing is
                            // written and the cache is kept.
                            return null;
                        }

                        // Each assignment writes straight to the managed row inside the
                        // transaction. Any AccountObject property not assigned here keeps its
                        // stored value.
                        accountObject.MailAddress = _data.MailAddress;
                        accountObject.AccountName = _data.AccountName;
                        accountObject.ReceiveUserName = _data.ReceiveUserName;
                        accountObject.ReceivePassword = _data.ReceivePassword;
                        accountObject.ReceiveServerAddress = _data.ReceiveServerAddress;
                        accountObject.ReceivePort = _data.ReceivePort;
                        accountObject.SendUserName = _data.SendUserName;
                        accountObject.SendPassword = _data.SendPassword;
                        accountObject.SendServerAddress = _data.SendServerAddress;
                        accountObject.SendPort = _data.SendPort;
                        accountObject.RemovePeriodDays = _data.RemovePeriodDays;
                        accountObject.MainPageGroupCollapsed = _data.MainPageGroupCollapsed;
                        accountObject.UserFolderCollapsed = _data.UserFolderCollapsed;
                        accountObject.ProtocolType = _data.ProtocolType;
                        accountObject.TelNo = _data.TelNo;
                        accountObject.PollingInterval = _data.PollingInterval;
                        accountObject.FolderDelimiter = _data.FolderDelimiter;
                        accountObject.ServiceType = _data.ServiceType;

                        transaction.Commit();
                        // The cache is cleared only after Commit succeeds, so the next list read
                        // picks up the new values.
                        AccountCache.ClearCache();

                        // The result is built after Commit but before the realm is disposed, so it
                        // reflects the committed values.
                        return accountObject.ToAccountData();
                    }
                }
            });
        }
    }
}
