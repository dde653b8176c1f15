/*
 * Supplies the 64-byte key used for encryption and keeps it as a Base64 string inside a
 * Xamarin.Auth account stored under a fixed service id. GetEncryptionKey caches the key in memory
 * under a lock. Its first call runs GetAndGenerateEncryptionKey, which loads the stored key, may
 * poll for it when IEncryptionKeyProviderUtil asks for a retry, and otherwise generates, stores
 * and re-reads a fresh random key. Several problems are only reported through SendEvent.
 * Exceptions from loading the account propagate unless NeedRecoverAccount accepts them, and a
 * failed property write is reported and then rethrown. The storage members are internal virtual,
 * so a subclass can replace them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using Unity;
using Xamarin.Auth;
using Task = System.Threading.Tasks.Task;

namespace BelriVo.Core.Common.Encryption
{
    using Account = Xamarin.Auth.Account;
    public class EncryptionKeyProvider : IEncryptionKeyProvider
    {
        private const string Tag = nameof(EncryptionKeyProvider);

        internal const string ServiceId = @"BelriVoAccountEncryptionKeyProvider";

        /// <summary>
        /// Key size in bytes. A loaded key of any other length counts as broken and is replaced by
        /// a new random key, unless it was found by the retry poll.
        /// </summary>
        private const int KeyLength = 64;

        internal const string KeyEncryptionKey = "ENCRYPTION_KEY";

        /// <summary>
        /// Shared instance; because the constructor is internal, code outside the assembly gets a
        /// provider through this property.
        /// </summary>
        public static EncryptionKeyProvider Instance { get; } = new EncryptionKeyProvider();

        /// <summary>
        /// Milliseconds to wait between polls in GetEncryptionKeyAsync. With the defaults of 100 ms
        /// and 100 tries, the waiting adds up to about 10 seconds before giving up.
        /// </summary>
        internal int Delay { get; set; } = 100;

        internal int RetryCount { get; set; } = 100;

        private readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

        /// <summary>
        /// In-memory cache filled on first use; once set, it is returned for the life of the
        /// instance.
        /// </summary>
        private byte[] _encryptionKey;

        internal EncryptionKeyProvider()
        {
        }

        public byte[] GetEncryptionKey()
        {
            // The lock makes concurrent first calls run key generation once; later callers get the
            // cached key.
            lock (this)
            {
                if (_encryptionKey == null)
                {
                    _encryptionKey = GetAndGenerateEncryptionKey();
                }

                return _encryptionKey;
            }
        }

        /// <summary>
        /// Calls LoadEncryptionKey up to count times and waits delay ms after each miss. It returns
        /// the first non-null key, even one of the wrong length. With count 0 it returns null at
        /// once.
        /// </summary>
        internal async Task<byte[]> GetEncryptionKeyAsync(int delay, int count)
        {
            foreach (var _ in Enumerable.Range(0, count))
            {
                var key = LoadEncryptionKey();
                if (key != null)
                    return key;
                await Task.Delay(delay);
            }

            return null;
        }

        internal virtual byte[] GetAndGenerateEncryptionKey()
        {
            var encryptionKey = LoadEncryptionKey();
            // A missing key and a key of the wrong length both enter this branch; only a missing
            // key can start the retry poll.
            if (encryptionKey == null || encryptionKey.Length != KeyLength)
            {
                if (encryptionKey == null)
                {
                    // The util decides whether polling is worth doing; the logged message names
                    // direct boot mode as a possible reason the key cannot be read.
                    if (DependencyManager.Instance.Container.Resolve<IEncryptionKeyProviderUtil>().NeedRetryLoadEncryptionKey())
                    {
                        SendEvent("Can't get encryptionKey, it may be in directboot mode.");
                        // Blocks the caller, which still holds the lock from GetEncryptionKey, for
                        // up to Delay × RetryCount ms plus the time the loads take.
                        encryptionKey = TaskUtil.GetResult(() => GetEncryptionKeyAsync(Delay, RetryCount));
                        if (encryptionKey != null)
                        {
                            if (encryptionKey.Length != KeyLength)
                            {
                                SendEvent("EncryptionKey is broken.");
                            }

                            // A key found by polling is returned even when its length is wrong,
                            // and no new key is generated.
                            return encryptionKey;
                        }

                        // After a timeout, the account file is checked only to report the cause;
                        // control then falls through to generating a new key.
                        SendEvent("Load encryption key timeout.");
                        if (!AccountFileExists())
                        {
                            SendEvent("Account file is not exists.");
                        }
                        else if (AccountFileIsEmpty())
                        {
                            SendEvent("Account file is empty.");
                        }
                    }
                }
                else if (encryptionKey.Length != KeyLength)
                {
                    SendEvent("EncryptionKey is broken.");
                }

                // A new key is generated, stored and read back to check the write. A mismatch is
                // only reported, and the new key is returned anyway.
                encryptionKey = GenerateRandomKey();
                StoreEncryptionKey(encryptionKey);
                var saved = LoadEncryptionKey();
                if (saved == null || !encryptionKey.SequenceEqual(saved))
                {
                    SendEvent("Failed to save encryption key.");
                }
            }
            else
            {
                // When a valid 64-byte key loads, the util's retry flag is set, just as it is
                // after every SaveAccount.
                DependencyManager.Instance.Container.Resolve<IEncryptionKeyProviderUtil>().SetNeedRetryLoadEncryptionKey();
            }

            return encryptionKey;
        }

        internal virtual bool AccountFileExists()
        {
            // The same file name that LoadEncryptionKey deletes when the store is broken; here it
            // only feeds the diagnostic events.
            return LocalStorage.CheckFileExists("Xamarin.Social.Accounts");
        }

        internal virtual bool AccountFileIsEmpty()
        {
            return LocalStorageUtility.GetSize("Xamarin.Social.Accounts") == 0;
        }

        /// <summary>
        /// A new AccountStore is created for every load and save; none is kept between calls.
        /// </summary>
        internal virtual AccountStore CreateAccountStore()
        {
            return AccountStore.Create();
        }

        internal virtual Account LoadAccount()
        {
            // Only the first account found for ServiceId is used; any others are ignored.
            return CreateAccountStore().FindAccountsForService(ServiceId).FirstOrDefault();
        }

        internal virtual void SaveAccount(Account account)
        {
            CreateAccountStore().Save(account, ServiceId);
            DependencyManager.Instance.Container.Resolve<IEncryptionKeyProviderUtil>().SetNeedRetryLoadEncryptionKey();
        }

        internal virtual void StoreEncryptionKey(byte[] encryptionKey)
        {
            // An existing account is reused, so its other properties are kept. A null key is
            // stored as the Base64 of an empty array.
            var account = LoadAccount() ?? new Account();
            var encryptionKeyString = Convert.ToBase64String(encryptionKey ?? new byte[0]);
            try
            {
                // The entry is set or replaced; any failure is reported and rethrown.
                account.Properties[KeyEncryptionKey] = encryptionKeyString;
            }
            catch (Exception)
            {
                SendEvent("Failed to add key to account.Properties");
                throw;
            }

            // SaveAccount also sets the retry flag.
            SaveAccount(account);
        }

        internal virtual byte[] LoadEncryptionKey()
        {
            Account account;
            try
            {
                account = LoadAccount();
            }
            catch (Exception error)
            {
                // If the util judges the error recoverable, the account file is deleted, a fresh
                // key is generated and stored, and that key is returned without being read back.
                // Any other error propagates.
                if (DependencyManager.Instance.Container.Resolve<IEncryptionKeyProviderUtil>().NeedRecoverAccount(error))
                {
                    SendEvent($"KeyStore is broken.: {error.Message}");
                    TaskUtil.RunSync(() => LocalStorage.DeleteFileAsync("Xamarin.Social.Accounts"));
                    var newKey = GenerateRandomKey();
                    StoreEncryptionKey(newKey);
                    return newKey;
                }
                throw;
            }
            // No account, no key entry, a null value or invalid Base64 all lead to null, which the
            // callers treat as a missing key. A FormatException is reported but not rethrown.
            if (account != null && account.Properties.ContainsKey(KeyEncryptionKey))
            {
                var encryptionKeyString = account.Properties[KeyEncryptionKey];
                if (encryptionKeyString != null)
                {
                    try
                    {
                        return Convert.FromBase64String(encryptionKeyString);
                    }
                    catch (FormatException)
                    {
                        SendEvent("Catch FormatException");
                    }
                }
            }

            return null;
        }

        internal virtual byte[] GenerateRandomKey()
        {
            // Fills KeyLength bytes from the instance's cryptographic random generator.
            var key = new byte[KeyLength];
            _random.GetBytes(key);
            return key;
        }

        /// <summary>
        /// Writes the message to the error log and also sends it as a MobileCenter event under the
        /// Xamarin.Auth name.
        /// </summary>
        public virtual void SendEvent(string message)
        {
            Logging.Logging.Error(Tag, message, null);
            MobileCenterManager.SendEvent(@"Xamarin.Auth", message);
        }
    }
}
