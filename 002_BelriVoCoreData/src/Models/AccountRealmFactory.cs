/*
 * Opens the encrypted account database and rebuilds it when it cannot be opened. It plugs into
 * BaseRealmFactory through a configuration, a migration routine and compaction hooks. When an open
 * fails with a file access error that the injected IAccountRecoverer accepts, accounts are rebuilt
 * from the folders stored in the default database. The rebuilt accounts are written to a temporary
 * file, which then replaces the broken file, and the open is retried once. Migration walks old and
 * new account rows together and also edits the default database for the steps that touch messages
 * and settings.
 */
using Realms;
using Realms.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace BelriVo.Core.Data.Models
{
    /// <summary>
    /// The flag is static and shared by every instance, so once any account configuration has been
    /// opened in this process, GetRealmConfiguration stops attaching the migration callback to
    /// later ones until Clear resets it.
    /// </summary>
    public class AccountRealmConfiguration : CustomRealmConfiguration
    {
        private static readonly object sLock = new object();
        private static bool used = false;

        public AccountRealmConfiguration(string defaultDbPath) : base(defaultDbPath)
        {
        }

        public override bool IsUsed()
        {
            lock (sLock)
            {
                return used;
            }
        }

        internal static void Clear()
        {
            lock (sLock)
            {
                used = false;
            }
        }

        /// <summary>
        /// BaseRealmFactory calls this only after Realm.GetInstance returns, so a failed open
        /// leaves the flag false and the next configuration still carries the migration callback.
        /// </summary>
        public override void Opened()
        {
            lock (sLock)
            {
                used = true;
            }
        }
    }

    public class AccountRealmFactory : BaseRealmFactory
    {
        private const string AccountDbName = "account.realm";

        private readonly byte[] EncryptionKey;

        private readonly string _accountDbPath;
        private string _defaultDbPath { get; }
        private string _searchDbPath { get; }

        /// <summary>
        /// Static, so every AccountRealmFactory shares it: after the first compaction check the
        /// account file is not checked again in this process until ClearCheckCompaction runs.
        /// </summary>
        private static bool sCheckCompaction { get; set; } = false;

        internal AccountRealmFactory(
            byte[] encryptionKey) : this(encryptionKey, AccountDbName, DefaultRealmFactory.DefaultDbName, "searchtext_0.realm")
        {
        }
        internal AccountRealmFactory(
            byte[] encryptionKey, string dbName, string defaultDbName, string searchDbName)
        {
            // Copies the key so that later changes to the caller's array do not alter the key used
            // by this factory and by the temporary factory built during recovery.
            byte[] key = new byte[encryptionKey.Length];
            encryptionKey.CopyTo(key, 0);

            EncryptionKey = key;
            _accountDbPath = dbName;
            _defaultDbPath = defaultDbName;
            _searchDbPath = searchDbName;
        }

        protected override CustomRealmConfiguration GetCustomRealmConfiguration()
        {
            return new AccountRealmConfiguration(_accountDbPath)
            {
                EncryptionKey = EncryptionKey
            };
        }

        /// <summary>
        /// Only a DatabaseFullStorageException that wraps a RealmFileAccessErrorException is
        /// handled here, which is what RealmExceptionHandler raises for file access errors. Every
        /// other failure, or a refusal by the recoverer, propagates unchanged. After recovery the
        /// open is tried exactly once more, and a second failure propagates.
        /// </summary>
        internal override Realm GetRealmInstance()
        {
            try
            {
                return base.GetRealmInstance();
            }
            catch (DatabaseFullStorageException e) when (e.InnerException is RealmFileAccessErrorException fileAccessError)
            {
                var recoverer = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();
                if (!recoverer.CanRecoverAccounts(fileAccessError))
                {
                    throw;
                }
                RecoverAccountDB(recoverer);
                return base.GetRealmInstance();
            }
        }

        /// <summary>
        /// Reads every folder from the default database, asks the recoverer to turn them into
        /// accounts, and writes those to a temporary account file. It then deletes the current
        /// account file, moves the temporary file into its place and reports success. A failure at
        /// any step throws before RecoverFinished is reached.
        /// </summary>
        private void RecoverAccountDB(IAccountRecoverer recoverer)
        {
            IList<FolderData> allFolders;
            using (var realm = new DefaultRealmFactory(_defaultDbPath, _searchDbPath).GetInstance())
            {
                var folders = realm.All<FolderObject>().ToList();
                allFolders = folders.Select(arg => arg.ToFolderData()).ToList();

                var accountIds = folders.Select(arg => arg.AccountId).Distinct().ToList();
            }

            var recoveredAccounts = recoverer.RecoverAccounts(allFolders).Select(arg => new AccountObject(arg)).ToList();
            string tempDbPath;
            // With the default name the temporary file is account.realm_temp.realm; it uses the
            // same key, so the moved file opens with this factory's normal configuration.
            using (var realm = new AccountRealmFactory(EncryptionKey, _accountDbPath + "_temp.realm", _defaultDbPath, _searchDbPath).GetInstance())
            {
                tempDbPath = realm.GetRealmFilePath();
                realm.Write(() =>
                {
                    foreach(var account in recoveredAccounts)
                    {
                        realm.Add(account, update: false);
                    }

                    // 連番が減ると採番値がメッセージの採番値とかぶることがあるので、
                    // アカウントIDの連番は、メッセージの連番以上にする必要あり、対策
                    if (recoveredAccounts.Any())
                    {
                        // Example: recovered ids 2, 5 and 9 set the counter to 9, and the counter
                        // row is created first when the new file has none.
                        var accountId = recoveredAccounts.Max(arg => arg.AccountId);
                        var currentId = realm.All<CurrentIdObject>().FirstOrDefault();
                        if (currentId == null)
                        {
                            currentId = new CurrentIdObject();
                            realm.Add(currentId, update: false);
                        }
                        currentId.AccountId = accountId;
                    }
                });
            }

            // The temporary realm has been disposed by this point, so its file can be moved; the
            // old file is deleted first because File.Move throws when the target already exists.
            var config = GetRealmConfiguration();
            var filePath = config.DatabasePath;
            Realm.DeleteRealm(config);
            System.IO.File.Move(tempDbPath, filePath);

            // 正しくリカバーできたので、復旧完了通知
            recoverer.RecoverFinished(true);
        }

        /// <summary>
        /// Pairs old and new AccountObject rows by position and applies each version step in order,
        /// so a file at version 0 runs every block. The steps for versions 1 and 3 open the default
        /// database through a separate factory.
        /// </summary>
        protected override void Migrate(Realms.Migration migration, ulong oldSchemaVersion)
        {
            var newObjects = migration.NewRealm.All<AccountObject>();
            var oldObjects = migration.OldRealm.DynamicApi.All("AccountObject");

            for (int i = 0; i < newObjects.Count(); i++)
            {
                var newObject = newObjects.ElementAt(i);
                dynamic oldObject = oldObjects.ElementAt(i);

                if (oldSchemaVersion < 1)
                {
                    // Before version 1 the user id lived on the account; it is copied onto every
                    // message of that account.
                    var userId = oldObject.UserId;
                    var accountId = newObject.AccountId;

                    // The message update is committed in the default database's own transaction,
                    // separate from the migration that is running on the account file.
                    var accountRealmFactory = new DefaultRealmFactory(_defaultDbPath, _searchDbPath);
                    using (var realm = accountRealmFactory.GetInstance())
                    {
                        using (var transaction = realm.BeginWrite())
                        {
                            realm.All<MessageObject>().Where(obj => obj.AccountId == accountId).ForEach(obj => { obj.UserId = userId; });
                            transaction.Commit();
                        }
                    }
                }

                if (oldSchemaVersion < 3)
                {
                    // IMAP accounts take the old user id as both receive and send user name, while
                    // all other protocols use the old mail address; the old single password fills
                    // both new password fields.
                    if (newObject.ProtocolType == (int)BelriVo.Core.Protocol.ProtocolType.IMAP)
                    {
                        var userId = oldObject.UserId;
                        newObject.ReceiveUserName = userId;
                        newObject.SendUserName = userId;
                    }
                    else
                    {
                        var mailAddress = oldObject.MailAddress;
                        newObject.ReceiveUserName = mailAddress;
                        newObject.SendUserName = mailAddress;
                    }
                    var password = oldObject.Password;
                    newObject.ReceivePassword = password;
                    newObject.SendPassword = password;

                    var accountRealmFactory = new DefaultRealmFactory(_defaultDbPath, _searchDbPath);
                    using (var realm = accountRealmFactory.GetInstance())
                    {
                        // The period comes from the first SettingsObject in the default database,
                        // or 0 when none exists.
                        var settings = realm.All<SettingsObject>().FirstOrDefault();
                        newObject.RemovePeriodDays = settings?.RemovePeriodDays ?? 0;
                    }
                }
                if (oldSchemaVersion < 5)
                {
                    newObject.PollingInterval = 0;
                }
            }

            // Example: with account ids 3 and 7 and a counter of 5, the counter becomes 7, while a
            // counter of 9 stays as it is. When there is no counter row, the lifted comparison
            // with null is false and nothing changes.
            if (oldSchemaVersion < 8)
            {
                var accounts = newObjects.ToList();
                if (accounts.Any())
                {
                    var current = migration.NewRealm.All<CurrentIdObject>().FirstOrDefault();
                    var accountId = accounts.Max(arg => arg.AccountId);
                    if (current?.AccountId < accountId)
                    {
                        current.AccountId = accountId;
                    }
                }
            }
        }

        /// <summary>
        /// Compaction is requested and announced only while the shared flag is unset, which means
        /// once per process for the account file.
        /// </summary>
        protected override bool IsNeedCompaction()
        {
            return (!sCheckCompaction);
        }

        protected override void DoneCompaction()
        {
            sCheckCompaction = true;
        }

        protected override bool IsNotifyCompaction()
        {
            return !sCheckCompaction;
        }

        internal void ClearCheckCompaction()
        {
            sCheckCompaction = false;
        }
    }
}
