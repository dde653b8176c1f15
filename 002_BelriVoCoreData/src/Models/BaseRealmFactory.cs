/*
 * Base factory that opens Realm databases under one shared lock, runs compaction checks, and
 * attaches schema migration. GetInstance checks compaction, opens through GetRealmInstance and
 * GetRealmConfiguration, and retries once after a compaction if the open fails. Subclasses supply
 * the configuration, the Migrate steps and three hooks that decide when compaction runs and when
 * it is announced. Migration and compaction progress is broadcast through MessagingCenter under
 * SignalName, with true sent on start and false on finish.
 */
using Realms;
using Realms.Exceptions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.Data.Models
{
    public abstract class BaseRealmFactory
    {
        /// <summary>
        /// Static on the base class, so a single lock serializes opening, migration and compaction
        /// across every subclass. C# locks are reentrant, so recovery code that opens another
        /// factory on the same thread does not deadlock.
        /// </summary>
        private static object sLock { get; } = new object();

        /// <summary>
        /// Set on every configuration; a file stored at a lower version makes Realm invoke the
        /// subclass Migrate with that older version.
        /// </summary>
        protected readonly ulong SchemaVersion = 13;

        public const string SignalName = "BelriVo.Core.Data.Models.BaseRealmFactory";

        protected bool IsMigrated = false;

        internal const long CompactionLimitSize = 100 * 1024 * 1024;
        internal const long CompactionMarginSize = 100 * 1024 * 1024;

        protected abstract void Migrate(Migration migration, ulong oldSchemaVersion);

        protected abstract CustomRealmConfiguration GetCustomRealmConfiguration();
        protected abstract bool IsNeedCompaction();
        protected abstract void DoneCompaction();
        protected abstract bool IsNotifyCompaction();

        /// <summary>
        /// Any exception from the first open triggers a compaction pass that bypasses
        /// IsNeedCompaction, followed by one more open; a second failure propagates to the caller.
        /// </summary>
        public RealmWrapper GetInstance()
        {
            lock (sLock)
            {
                CheckCompaction(false);
                Realm realm;
                try
                {
                    realm = GetRealmInstance();
                }
                catch (Exception)
                {
                    CheckCompaction(true);
                    realm = GetRealmInstance();
                }
                return new RealmWrapper(realm);
            }
        }

        internal virtual Realm GetRealmInstance()
        {
            return RealmExceptionHandler.Do("Can't get instance.", () => {
                CustomRealmConfiguration config = GetRealmConfiguration();
                var realm = Realm.GetInstance(config);
                config.Opened();
                return realm;
            });
        }

        internal long GetDBFileSize(RealmConfiguration config)
        {
#pragma warning disable CS0618 // 型またはメンバーが古い形式です
            return Task.Run(async () =>
            {
                try
                {
                    using (var stream = (await LocalStorage.GetFileAsync(config.DatabasePath, createIfNotExists: false)).Open(System.IO.FileAccess.Read))
                    {
                        return stream.Length;
                    }
                }
                catch { }
                return 0;
            }).Result;
#pragma warning restore CS0618 // 型またはメンバーが古い形式です
        }

        private void CheckCompaction(bool forceCompaction)
        {
            // Forcing only skips the subclass check, and the size and disk-space limits in
            // Compaction still apply.
            if (!IsNeedCompaction() && !forceCompaction) return;

            Compaction(CompactionLimitSize, false);
        }

        private ulong GetDiskSpace()
        {
            var coreDataStorageUtil = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<ICoreDataStorageUtil>();
            return coreDataStorageUtil.AvailableDiskSpaceBytes();
        }

        private void Compaction(long compactionLimitSize, bool forceNotify)
        {
            var config = GetRealmConfiguration();
            Compaction(compactionLimitSize, forceNotify, config);
        }

        private void Compaction(long compactionLimitSize, bool forceNotify, RealmConfiguration config)
        { 
            var sw = new Stopwatch();
            long size = GetDBFileSize(config);
            // Example: a 150 MiB file is compacted only when more than 250 MiB of disk is free,
            // while a file of 100 MiB or less is never compacted.
            if (size > compactionLimitSize && (ulong)(size + CompactionMarginSize) < GetDiskSpace())
            {
                if (IsNotifyCompaction() | forceNotify)
                {
                    OnCompactionStart();
                }

                sw.Start();
                Realm.Compact(config);
                sw.Stop();

                if (IsNotifyCompaction() | forceNotify)
                {
                    OnCompactionFinish();
                }
            }

            size = GetDBFileSize(config);

            // Runs whether or not compaction happened, so a small, unreadable or space-starved
            // file is still marked as checked.
            DoneCompaction();
        }

        internal CustomRealmConfiguration GetRealmConfiguration()
        {
            var sw = new Stopwatch();

            CustomRealmConfiguration config = GetCustomRealmConfiguration();
            config.SchemaVersion = GetSchemaVersion();

            // The migration callback is attached only until this kind of configuration has been
            // opened once in the process, so later opens skip it.
            if (!config.IsUsed())
            {
                config.MigrationCallback = (migration, oldSchemaVersion) =>
                {
                    lock (sLock)
                    {
                        OnMigrationStart();

                        sw.Start();
                        Migrate(migration, oldSchemaVersion);
                        sw.Stop();

                        OnMigrationFinish();
                        IsMigrated = true;
                    }
                };
            }
            // The callback runs inside Realm.GetInstance after this method returns, so the
            // compaction that follows a migration happens the next time this factory instance
            // builds a configuration.
            CompactionAfterMigrated(config);
            return config;
        }

        internal void CompactionAfterMigrated(RealmConfiguration config)
        {
            lock (sLock)
            {
                if (IsMigrated)
                {
                    // The flag is cleared before compacting, so a failure during compaction does
                    // not repeat it on every later call.
                    IsMigrated = false;
                    Compaction(CompactionLimitSize, true, config);
                }
            }
        }

        internal virtual void ForceCompaction(long compactionLimitSize)
        {
            lock (sLock)
            {
                Compaction(compactionLimitSize, true);
            }
        }

        public virtual ulong GetSchemaVersion()
        {
            return SchemaVersion;
        }

        /// <summary>
        /// Migration and compaction share one signal name, so subscribers see only a bool for busy
        /// or idle.
        /// </summary>
        protected virtual void OnMigrationStart()
        {
            MessagingCenter.Send(this, SignalName, true);
        }

        protected virtual void OnMigrationFinish()
        {
            MessagingCenter.Send(this, SignalName, false);
        }

        protected virtual void OnCompactionStart()
        {
            MessagingCenter.Send(this, SignalName, true);
        }

        protected virtual void OnCompactionFinish()
        {
            MessagingCenter.Send(this, SignalName, false);
        }
    }

    /// <summary>
    /// Base for configurations whose subclasses record, in static state, whether a configuration of
    /// their kind has been opened.
    /// </summary>
    public abstract class CustomRealmConfiguration : RealmConfiguration
    {
        protected internal bool IsOpen = false;

        public abstract bool IsUsed();
        public abstract void Opened();

        public CustomRealmConfiguration(string defaultDbPath) : base (defaultDbPath)
        {
        }
    }
}
