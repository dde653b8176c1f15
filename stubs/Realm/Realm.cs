// Stand-in for Realm (Realms): not the real library; Realm instances, configuration, transactions and migration.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Realms.Exceptions;

namespace Realms
{
    public class RealmConfiguration
    {
        public delegate void MigrationCallbackDelegate(Migration migration, ulong oldSchemaVersion);

        /// <summary>Relative paths are taken under the personal folder, as Realm does.</summary>
        public RealmConfiguration(string optionalPath = null)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            if (folder.Length == 0) folder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            DatabasePath = Path.GetFullPath(Path.Combine(folder, optionalPath ?? "default.realm"));
        }

        public string DatabasePath { get; }
        public byte[] EncryptionKey { get; set; }
        public ulong SchemaVersion { get; set; }
        public MigrationCallbackDelegate MigrationCallback { get; set; }
    }

    public class Migration
    {
        internal Migration(Realm oldRealm, Realm newRealm)
        {
            OldRealm = oldRealm;
            NewRealm = newRealm;
        }

        /// <summary>The file as it was before the migration, readable through DynamicApi only.</summary>
        public Realm OldRealm { get; }
        public Realm NewRealm { get; }
    }

    public class Transaction : IDisposable
    {
        private Realm _realm;

        internal Transaction(Realm realm) { _realm = realm; }

        public void Commit()
        {
            var realm = Finish();
            realm._store.Commit();
        }

        private void Rollback()
        {
            var realm = Finish();
            realm._store.Rollback();
        }

        private Realm Finish()
        {
            var realm = _realm ?? throw new RealmInvalidTransactionException("The transaction has already been committed or rolled back.");
            _realm = null;
            realm._transaction = null;
            return realm;
        }

        /// <summary>Disposing a transaction that was not committed rolls it back.</summary>
        public void Dispose()
        {
            if (_realm != null) Rollback();
        }
    }

    public class Realm : IDisposable
    {
        internal readonly Store _store;
        private readonly JObject _old;
        internal Transaction _transaction;
        private bool _read;

        internal Realm(RealmConfiguration config, Store store, JObject old)
        {
            Config = config;
            _store = store;
            _old = old;
        }

        public static Realm GetInstance(RealmConfiguration config = null)
        {
            config = config ?? new RealmConfiguration();
            return new Realm(config, Store.Open(config), null);
        }

        /// <summary>Opens the file (migrating it if needed) and writes it out afresh.</summary>
        public static bool Compact(RealmConfiguration config = null)
        {
            GetInstance(config).Write(() => { });
            return true;
        }

        public static void DeleteRealm(RealmConfiguration configuration)
        {
            Store.Forget(configuration.DatabasePath);
            File.Delete(configuration.DatabasePath);
        }

        public RealmConfiguration Config { get; }

        public Dynamic DynamicApi => new Dynamic(this);

        public IQueryable<T> All<T>() where T : RealmObject
        {
            Meta.For(typeof(T));
            return Reading().Objects(typeof(T)).Cast<T>().AsQueryable();
        }

        public T Find<T>(long? primaryKey) where T : RealmObject => (T)Reading().Find(typeof(T), primaryKey);

        public T Find<T>(string primaryKey) where T : RealmObject => (T)Reading().Find(typeof(T), primaryKey);

        /// <summary>The store, once this Realm's first read has waited for the write under way.</summary>
        private Store Reading()
        {
            if (!_read) _store.AwaitCommit();
            _read = true;
            return _store;
        }

        public T Add<T>(T obj, bool update = false) where T : RealmObject => (T)_store.Add(obj, update);

        public void Remove(RealmObjectBase obj)
        {
            if (obj?._store != _store) throw new ArgumentException("Object is not managed by this realm.", nameof(obj));
            _store.Remove(new[] { obj });
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            _store.CheckWrite();
            _store.Remove(_store.Objects(typeof(T)).ToList());
        }

        public Transaction BeginWrite()
        {
            _store.BeginWrite();
            return _transaction = new Transaction(this);
        }

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        public void Dispose()
        {
            _transaction?.Dispose();
        }

        /// <summary>Access by class name, for classes the program may no longer have.</summary>
        public class Dynamic
        {
            private readonly Realm _realm;

            internal Dynamic(Realm realm) { _realm = realm; }

            public IQueryable<dynamic> All(string className)
            {
                if (_realm._old != null)
                {
                    var table = _realm._old["tables"]?[className] as JArray;
                    if (table == null && Schema.RealmSchema.Find(className) == null) throw new ArgumentException($"The class {className} is not in the schema.");
                    return (table ?? new JArray()).Select(o => (dynamic)new OldObject((JObject)o)).AsQueryable();
                }
                var type = Schema.RealmSchema.Find(className);
                if (type != null) return _realm._store.Objects(type).Cast<dynamic>().AsQueryable();
                var raw = _realm._store.RawObjects(className) ?? throw new ArgumentException($"The class {className} is not in the schema.");
                return raw.Select(o => (dynamic)new OldObject(o)).AsQueryable();
            }

            public void RemoveAll(string className)
            {
                _realm._store.CheckWrite();
                var type = Schema.RealmSchema.Find(className);
                if (type != null) _realm._store.Remove(_realm._store.Objects(type).ToList());
                else if (!_realm._store.RemoveRaw(className)) throw new ArgumentException($"The class {className} is not in the schema.");
            }
        }

        /// <summary>A saved object read by property name.</summary>
        private sealed class OldObject : DynamicObject
        {
            private readonly JObject _json;

            public OldObject(JObject json) { _json = json; }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                result = null;
                if (!_json.TryGetValue(binder.Name, out var token)) return false;
                result = token is JValue value ? value.Value : token;
                return true;
            }
        }
    }
}
