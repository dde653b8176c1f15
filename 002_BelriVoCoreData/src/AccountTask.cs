/*
 * Base for the account tasks: it checks the encryption key that each subclass uses to open the
 * account database, then keeps it.
 */
using System;
using System.Linq;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// アカウント実行タスク
    /// </summary>
    internal abstract class AccountTask
    {
        /// <summary>
        /// 暗号化キー
        /// </summary>
        protected byte[] EncryptionKey { get; }

        /// <summary>
        /// コンストラクタを呼び出す
        /// </summary>
        /// <param name="encryptionKey">暗号化キー</param>
        internal AccountTask(
            byte[] encryptionKey)
        {
            // A null key makes this expression null, which also fails the check. A 32-byte key
            // throws as well, so a bad key fails at construction, before any database work.
            if (encryptionKey?.Count() != 64)
            {
                throw new ArgumentException("EncryptionKey must be exactly 64bytes.");
            }

            // The array reference is stored as given, so later changes the caller makes to that
            // array are seen here.
            EncryptionKey = encryptionKey;
        }
    }
}
