/*
 * Opens the default database, whose migrations touch messages and the search-text link. It follows
 * the account factory pattern: a configuration with a static opened flag, a Migrate routine, and
 * compaction hooks. Unlike the account factory, compaction can run again whenever RealmWrapper
 * reports it is needed, but only while no wrappers are open.
 */
using System;
using System.Linq;

namespace BelriVo.Core.Data.Models
{
    /// <summary>
    /// The flag is static, so the first successful open of any default configuration stops later
    /// configurations from receiving the migration callback until Clear runs.
    /// </summary>
    public class DefaultRealmConfiguration : CustomRealmConfiguration
    {
        private static readonly object sLock = new object();
        private static bool used = false;

        public DefaultRealmConfiguration(string defaultDbPath) : base(defaultDbPath)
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

        public override void Opened()
        {
            lock (sLock)
            {
                used = true;
            }
        }
    }

    public class DefaultRealmFactory : BaseRealmFactory
    {
        internal const string DefaultDbName = "default.realm";

        private string _defaultDbPath { get; }
        private string _searchDbPath { get; }

        private static bool sCheckCompaction { get; set; } = false;

        public DefaultRealmFactory() : this(DefaultDbName, "searchtext_0.realm")
        {
        }

        internal DefaultRealmFactory(string dbName, string searchDbName)
        {
            _defaultDbPath = dbName;
            _searchDbPath = searchDbName;
        }

        protected override CustomRealmConfiguration GetCustomRealmConfiguration()
        {
            return new DefaultRealmConfiguration(_defaultDbPath);
        }

        protected override void Migrate(Realms.Migration migration, ulong oldSchemaVersion)
        {
            var newObjects = migration.NewRealm.All<MessageObject>();
            var oldObjects = migration.OldRealm.DynamicApi.All("MessageObject");

            for (int i = 0; i < newObjects.Count(); i++)
            {
                var newObject = newObjects.ElementAt(i);
                dynamic oldObject = oldObjects.ElementAt(i);
            }
            // Files older than version 7 get one SearchTextTableObject with id 0, and every
            // message is linked to that single table.
            if (oldSchemaVersion < 7)
            {
                //メッセージIDは旧MessageTypeでは0になるよう設定しているので0に設定
                SearchTextTableObject searchtable = new SearchTextTableObject()
                {
                    SearchTableId = 0
                };

                migration.NewRealm.Add(searchtable, update: false);

                foreach(MessageObject obj in newObjects)
                {
                    obj.SearchTable = searchtable;
                }
            }

            // Removes all stored TrackedNotificationObject rows; an ArgumentException from the
            // call is swallowed so the migration carries on.
            if (oldSchemaVersion < 12)
            {
                try {
                    migration.NewRealm.DynamicApi.RemoveAll("TrackedNotificationObject");
                }
                catch (ArgumentException) { }
            }
        }

        protected override bool IsNeedCompaction()
        {
            // Example: after the first check, compaction runs only when
            // RealmWrapper.NeedCompaction returns true and RealmWrapper.GetRefCount returns 0.
            return ((!sCheckCompaction ||
                    RealmWrapper.NeedCompaction()) &&
                    RealmWrapper.GetRefCount() == 0);
        }

        /// <summary>
        /// Also resets RealmWrapper's count, and this happens even when the size limits stopped
        /// compaction from running.
        /// </summary>
        protected override void DoneCompaction()
        {
            sCheckCompaction = true;
            RealmWrapper.ClearCount();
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
