// Stand-in for Realm (Realms): not the real library; the objects of one database file, kept in memory and saved as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Exceptions;

namespace Realms
{
    /// <summary>
    /// All objects of one database path, shared by every Realm opened on it. Objects are kept per
    /// class in insertion order; each has an internal id, and relations are saved as those ids.
    /// A commit writes the whole store to the file; a rollback reloads the last committed text.
    /// </summary>
    internal sealed class Store
    {
        private static readonly Dictionary<string, Store> sStores = new Dictionary<string, Store>();
        /// <summary>Held while a file is written and its stamp taken, so that an open never sees a store's own write as another's.</summary>
        private static readonly object sFiles = new object();

        private readonly object Sync = new object();
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly AsyncLocal<bool> _inWrite = new AsyncLocal<bool>();
        private long _writesBegun, _writesEnded;
        private readonly string _path;
        private Dictionary<Type, List<RealmObjectBase>> _tables = new Dictionary<Type, List<RealmObjectBase>>();
        private Dictionary<long, RealmObjectBase> _byId = new Dictionary<long, RealmObjectBase>();
        private Dictionary<string, JArray> _raw = new Dictionary<string, JArray>();
        private readonly Dictionary<Type, Dictionary<object, RealmObjectBase>> _index = new Dictionary<Type, Dictionary<object, RealmObjectBase>>();
        private readonly List<RealmObjectBase> _unindexed = new List<RealmObjectBase>();
        private long _nextId = 1;
        private string _committed;
        private (DateTime, long) _stamp;

        internal ulong Version { get; private set; }

        private Store(string path) { _path = path; }

        // Opening {{{
        internal static Store Open(RealmConfiguration config)
        {
            lock (sStores)
            {
                var path = config.DatabasePath;
                Store store;
                bool stale;
                lock (sFiles) stale = !sStores.TryGetValue(path, out store) || store._stamp != Stamp(path);
                if (stale)
                {
                    store = new Store(path);
                    if (File.Exists(path))
                    {
                        store.Load(ReadFile(path), false);
                    }
                    else
                    {
                        store.Version = config.SchemaVersion;
                        store.Save();
                    }
                    sStores[path] = store;
                }
                if (config.SchemaVersion < store.Version)
                {
                    throw new RealmException($"Provided schema version {config.SchemaVersion} is less than last set version {store.Version}.");
                }
                if (config.SchemaVersion > store.Version)
                {
                    store.Migrate(config);
                }
                return store;
            }
        }

        private void Migrate(RealmConfiguration config)
        {
            var oldVersion = Version;
            var old = new Realm(config, null, JObject.Parse(_committed));
            var realm = new Realm(config, this, null);
            using (var transaction = realm.BeginWrite())
            {
                config.MigrationCallback?.Invoke(new Migration(old, realm), oldVersion);
                Version = config.SchemaVersion;
                transaction.Commit();
            }
        }

        internal static void Forget(string path)
        {
            lock (sStores) sStores.Remove(path);
        }

        private static (DateTime, long) Stamp(string path)
        {
            var info = new FileInfo(path);
            return info.Exists ? (info.LastWriteTimeUtc, info.Length) : default;
        }

        private static string ReadFile(string path)
        {
            try { return File.ReadAllText(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new RealmFileAccessErrorException($"Unable to open a realm at path '{path}': {e.Message}", e);
            }
        }
        // }}}

        // Transactions {{{
        internal bool InWrite => _inWrite.Value;

        internal void CheckWrite()
        {
            if (!_inWrite.Value)
            {
                throw new RealmInvalidTransactionException("Cannot modify managed objects outside of a write transaction.");
            }
        }

        internal void BeginWrite()
        {
            if (_inWrite.Value)
            {
                throw new RealmInvalidTransactionException("The Realm is already in a write transaction");
            }
            _writeLock.Wait();
            lock (Sync) _writesBegun++;
            _inWrite.Value = true;
        }

        internal void Commit()
        {
            try
            {
                lock (Sync)
                {
                    // Objects that managed objects now point to are added, as Realm adds them on assignment.
                    foreach (var o in _tables.Values.SelectMany(t => t).ToList())
                    {
                        if (o._removed) continue;
                        foreach (var pm in Meta.For(o.GetType()).Props.Where(p => p.Kind == Kind.Ref))
                        {
                            if (pm.Get(o) is RealmObjectBase target && target._store == null) Add(target, false);
                        }
                    }
                    foreach (var table in _tables.Values) table.RemoveAll(o => o._removed);
                    foreach (var id in _byId.Where(p => p.Value._removed).Select(p => p.Key).ToList()) _byId.Remove(id);
                    Save();
                }
            }
            catch
            {
                Rollback();
                throw;
            }
            EndWrite();
        }

        internal void Rollback()
        {
            lock (Sync)
            {
                var objects = _byId;
                Load(_committed, true);
                foreach (var o in objects.Values.Where(o => !_byId.ContainsKey(o._id) || _byId[o._id] != o))
                {
                    o._store = null;
                }
            }
            EndWrite();
        }

        private void EndWrite()
        {
            _inWrite.Value = false;
            lock (Sync)
            {
                _writesEnded++;
                Monitor.PulseAll(Sync);
            }
            _writeLock.Release();
        }
        // }}}

        // Objects {{{
        private List<RealmObjectBase> Table(Type type)
        {
            if (!_tables.TryGetValue(type, out var table))
            {
                _tables[type] = table = new List<RealmObjectBase>();
            }
            return table;
        }

        /// <summary>A Realm's first read, on a flow that is not writing, waits for the write under way to end: a Realm reads the last
        /// commit, not a write half done (the objects are shared, so a write's changes show as it makes them). Writes begun after it
        /// are not waited for, as Realm's readers are never held back by writers.</summary>
        internal void AwaitCommit()
        {
            if (_inWrite.Value) return;
            lock (Sync)
            {
                var underWay = _writesBegun;
                while (_writesEnded < underWay) Monitor.Wait(Sync);
            }
        }

        /// <summary>A copy taken when enumeration starts, without removed objects.</summary>
        internal IEnumerable<RealmObjectBase> Objects(Type type)
        {
            RealmObjectBase[] copy;
            lock (Sync) copy = _tables.TryGetValue(type, out var table) ? table.ToArray() : Array.Empty<RealmObjectBase>();
            foreach (var o in copy)
            {
                if (!o._removed) yield return o;
            }
        }

        internal static object Key(object key) => key switch
        {
            null => DBNull.Value,
            int or long or short or byte or uint or ushort or sbyte => Convert.ToInt64(key),
            _ => key,
        };

        internal RealmObjectBase Find(Type type, object key)
        {
            var meta = Meta.For(type);
            if (meta.Pk == null)
            {
                throw new RealmClassLacksPrimaryKeyException($"Class {meta.Name} does not have a primary key.");
            }
            key = Key(key);
            lock (Sync)
            {
                for (int attempt = 0; attempt < 2; attempt++)
                {
                    if (attempt == 1 || !_index.TryGetValue(type, out var index))
                    {
                        _index[type] = index = new Dictionary<object, RealmObjectBase>();
                        _unindexed.RemoveAll(o => o.GetType() == type);
                        foreach (var o in Table(type)) if (!o._removed) index.TryAdd(Key(meta.Pk.Get(o)), o);
                    }
                    foreach (var o in _unindexed.Where(o => o.GetType() == type && !o._removed)) index[Key(meta.Pk.Get(o))] = o;
                    _unindexed.RemoveAll(o => o.GetType() == type);
                    if (!index.TryGetValue(key, out var found)) return null;
                    // An entry whose object was removed or whose key changed sends the index to be rebuilt.
                    if (!found._removed && Equals(Key(meta.Pk.Get(found)), key)) return found;
                }
                return null;
            }
        }

        internal RealmObjectBase Add(RealmObjectBase obj, bool update)
        {
            CheckWrite();
            if (obj._store == this && !obj._removed) return obj;
            if (obj._store != null)
            {
                throw new RealmException("Cannot add an object that is already managed by a realm or was removed from it.");
            }
            var meta = Meta.For(obj.GetType());
            // A constructor may have put a plain list into a list property after the base constructor ran.
            meta.Init(obj);
            lock (Sync)
            {
                object key = null;
                if (meta.Pk != null)
                {
                    key = meta.Pk.Get(obj);
                    var existing = Find(obj.GetType(), key);
                    if (existing != null)
                    {
                        if (!update)
                        {
                            throw new RealmDuplicatePrimaryKeyValueException($"Attempting to create an object of type '{meta.Name}' with an existing primary key value '{key}'.");
                        }
                        foreach (var pm in meta.Props.Where(p => p != meta.Pk))
                        {
                            var v = pm.Get(obj);
                            pm.Set(existing, v);
                            AddRelated(pm, v, update);
                        }
                        return existing;
                    }
                }
                obj._store = this;
                obj._removed = false;
                obj._id = _nextId++;
                Table(obj.GetType()).Add(obj);
                _byId[obj._id] = obj;
                _unindexed.Add(obj);
                if (meta.Helper != null)
                {
                    if (meta.Pk != null) obj._values[meta.Pk.Name] = key;
                    meta.Helper.CopyToRealm(obj, update, false);
                }
                foreach (var pm in meta.Props) AddRelated(pm, pm.Get(obj), update);
                return obj;
            }
        }

        private void AddRelated(PropMeta pm, object value, bool update)
        {
            if (pm.Kind == Kind.Ref && value is RealmObjectBase target && target._store == null) Add(target, update);
            if (pm.Kind != Kind.List || value == null) return;
            foreach (var item in ((IEnumerable)value).OfType<RealmObjectBase>().ToList())
            {
                if (item._store == null) Add(item, update);
            }
        }

        /// <summary>Removes the objects and takes them out of every list and link that holds them.</summary>
        internal void Remove(ICollection<RealmObjectBase> objects)
        {
            CheckWrite();
            lock (Sync)
            {
                var dead = new HashSet<RealmObjectBase>(objects.Where(o => o._store == this && !o._removed));
                if (dead.Count == 0) return;
                foreach (var o in dead) o._removed = true;
                var types = new HashSet<Type>(dead.Select(o => o.GetType()));
                foreach (var table in _tables)
                {
                    var links = Meta.For(table.Key).Props.Where(p => (p.Kind == Kind.Ref || p.Kind == Kind.List) && types.Contains(p.Elem)).ToList();
                    if (links.Count == 0) continue;
                    foreach (var owner in table.Value)
                    {
                        if (owner._removed) continue;
                        foreach (var pm in links)
                        {
                            var v = pm.Get(owner);
                            if (pm.Kind == Kind.Ref && v is RealmObjectBase target && dead.Contains(target)) pm.Set(owner, null);
                            if (pm.Kind != Kind.List || v == null) continue;
                            var raw = ((IRealmList)v).Raw;
                            for (int i = raw.Count - 1; i >= 0; i--)
                            {
                                if (dead.Contains(raw[i])) raw.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        internal IEnumerable<JObject> RawObjects(string name)
        {
            lock (Sync) return _raw.TryGetValue(name, out var arr) ? arr.Cast<JObject>().ToList() : null;
        }

        internal bool RemoveRaw(string name)
        {
            lock (Sync) return _raw.Remove(name);
        }
        // }}}

        // File {{{
        internal void Save()
        {
            var tables = new JObject();
            foreach (var table in _tables)
            {
                var meta = Meta.For(table.Key);
                tables[meta.Name] = new JArray(table.Value.Where(o => !o._removed).Select(o => Saved(meta, o)));
            }
            foreach (var raw in _raw) tables[raw.Key] = raw.Value;
            var root = new JObject { ["version"] = Version, ["nextId"] = _nextId, ["tables"] = tables };
            var text = root.ToString(Formatting.None);
            try
            {
                var dir = Path.GetDirectoryName(_path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                lock (sFiles)
                {
                    File.WriteAllText(_path + ".tmp", text);
                    File.Move(_path + ".tmp", _path, true);
                    _stamp = Stamp(_path);
                }
            }
            catch (IOException e) when (e.HResult == 28 || e.HResult == unchecked((int)0x80070070))
            {
                throw new RealmException("write(): failed: No space left on device", e);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new RealmFileAccessErrorException($"Unable to write the realm at path '{_path}': {e.Message}", e);
            }
            _committed = text;
        }

        /// <summary>The object's saved text, made again only when one of its values changed since it was made, so that a commit
        /// costs what it changed, as Realm's does, not the size of the whole file.</summary>
        private JRaw Saved(Meta meta, RealmObjectBase o)
        {
            var values = meta.Props.Select(pm => (pm.Kind, Value: pm.Get(o))).Select(p => p.Kind == Kind.List ? ((IEnumerable)p.Value).Cast<object>().ToArray() : p.Value).ToArray();
            if (o._saved == null || !o._saved.Zip(values, (a, b) => a is object[] x && b is object[] y ? x.SequenceEqual(y) : Equals(a, b)).All(same => same))
            {
                o._json = new JRaw(ToJson(meta, o).ToString(Formatting.None));
                o._saved = values;
            }
            return o._json;
        }

        private JToken Ref(RealmObjectBase o) => o != null && o._store == this && !o._removed ? new JValue(o._id) : JValue.CreateNull();

        private JObject ToJson(Meta meta, RealmObjectBase o)
        {
            var json = new JObject { ["$id"] = o._id };
            foreach (var pm in meta.Props)
            {
                var v = pm.Get(o);
                json[pm.Name] = pm.Kind switch
                {
                    Kind.Ref => Ref(v as RealmObjectBase),
                    Kind.List => new JArray(((IEnumerable)v).Cast<object>().Select(i => i is RealmObjectBase r ? Ref(r) : Scalar(i)).Where(t => t.Type != JTokenType.Null)),
                    _ => Scalar(v),
                };
            }
            return json;
        }

        private static JToken Scalar(object v) => v == null ? JValue.CreateNull() : JToken.FromObject(v);

        /// <summary>
        /// Fills the store from saved text. With reuse, objects already in memory keep their
        /// instances and get their saved values back (a rollback).
        /// </summary>
        private void Load(string text, bool reuse)
        {
            JObject root;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                {
                    root = JObject.Load(reader);
                }
            }
            catch (JsonException e)
            {
                throw new RealmFileAccessErrorException($"The realm at path '{_path}' is not a valid database file: {e.Message}", e);
            }
            catch (OutOfMemoryException e)
            {
                throw new RealmOutOfMemoryException("mmap() failed: Out of memory", e);
            }
            var previous = reuse ? _byId : new Dictionary<long, RealmObjectBase>();
            Version = (ulong)root["version"];
            _nextId = (long)root["nextId"];
            _tables = new Dictionary<Type, List<RealmObjectBase>>();
            _byId = new Dictionary<long, RealmObjectBase>();
            _raw = new Dictionary<string, JArray>();
            _index.Clear();
            _unindexed.Clear();
            var loaded = new List<(RealmObjectBase, JObject)>();
            foreach (var table in (JObject)root["tables"])
            {
                var type = Schema.RealmSchema.Find(table.Key);
                if (type == null)
                {
                    _raw[table.Key] = (JArray)table.Value;
                    continue;
                }
                var meta = Meta.For(type);
                var list = Table(type);
                foreach (JObject json in (JArray)table.Value)
                {
                    var id = (long)json["$id"];
                    var o = previous.TryGetValue(id, out var p) && p.GetType() == type ? p : meta.Create();
                    o._store = this;
                    o._id = id;
                    o._removed = false;
                    list.Add(o);
                    _byId[id] = o;
                    loaded.Add((o, json));
                }
            }
            foreach (var (o, json) in loaded)
            {
                foreach (var pm in Meta.For(o.GetType()).Props)
                {
                    var t = json[pm.Name];
                    bool none = t == null || t.Type == JTokenType.Null;
                    pm.Set(o, pm.Kind switch
                    {
                        Kind.Ref => none ? null : _byId.GetValueOrDefault((long)t),
                        Kind.List => none ? null : t.Select(i => typeof(RealmObjectBase).IsAssignableFrom(pm.Elem) ? _byId.GetValueOrDefault((long)i) : i.ToObject(pm.Elem)).Where(i => i != null).ToList(),
                        _ => none ? pm.Default : t.ToObject(pm.Type),
                    });
                }
            }
            _committed = text;
            _stamp = Stamp(_path);
        }
        // }}}
    }
}
