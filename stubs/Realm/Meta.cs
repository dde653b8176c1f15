// Stand-in for Realm (Realms, Realms.Schema): not the real library; what is stored of each class, found by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Realms.Weaving;

namespace Realms
{
    internal enum Kind { Scalar, Ref, List, Backlink }

    internal sealed class PropMeta
    {
        public string Name;
        public Type Type;
        public Type Elem;
        public Kind Kind;
        public PropertyInfo P;
        public FieldInfo Backing;
        public bool Woven;
        public string LinkName;

        public object Default => Type.IsValueType ? Activator.CreateInstance(Type) : null;

        public object Get(RealmObjectBase o)
        {
            if (Woven && o._store != null)
            {
                return o._values.TryGetValue(Name, out var v) ? v : Default;
            }
            return P.GetValue(o);
        }

        /// <summary>Sets the stored value without transaction checks (loading, rollback, update).</summary>
        public void Set(RealmObjectBase o, object v)
        {
            if (Kind == Kind.List)
            {
                var items = v == null ? new List<object>() : ((IEnumerable)v).Cast<object>().ToList();
                var raw = ((IRealmList)P.GetValue(o)).Raw;
                raw.Clear();
                foreach (var item in items) raw.Add(item);
            }
            else if (Woven) o._values[Name] = v;
            else if (P.SetMethod != null) P.SetValue(o, v);
            else Backing.SetValue(o, v);
        }
    }

    internal sealed class Meta
    {
        private static readonly ConcurrentDictionary<Type, Meta> sCache = new ConcurrentDictionary<Type, Meta>();
        private static readonly MethodInfo sLinks = typeof(Meta).GetMethod(nameof(Links), BindingFlags.NonPublic | BindingFlags.Static);

        public Type Type { get; }
        public string Name => Type.Name;
        public IRealmObjectHelper Helper { get; }
        public PropMeta Pk { get; }
        public List<PropMeta> Props { get; } = new List<PropMeta>();
        private List<PropMeta> Backlinks { get; } = new List<PropMeta>();

        public static Meta For(Type t) => sCache.GetOrAdd(t, x => new Meta(x));

        private Meta(Type t)
        {
            Type = t;
            Schema.RealmSchema.Register(t);
            var woven = t.GetCustomAttribute<WovenAttribute>();
            if (woven != null) Helper = (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true);
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var c = t; c != typeof(RealmObject) && c != typeof(RealmObjectBase) && c != null; c = c.BaseType)
            {
                foreach (var p in c.GetProperties(flags))
                {
                    var backing = c.GetField($"<{p.Name}>k__BackingField", flags);
                    var link = p.GetCustomAttribute<BacklinkAttribute>();
                    bool stored = woven != null ? p.IsDefined(typeof(WovenPropertyAttribute)) : backing != null;
                    if ((!stored && link == null) || p.IsDefined(typeof(IgnoredAttribute))) continue;
                    var pm = new PropMeta { Name = p.Name, Type = p.PropertyType, P = p, Backing = backing, Woven = woven != null, LinkName = link?.Property };
                    if (link != null)
                    {
                        pm.Kind = Kind.Backlink;
                        pm.Elem = p.PropertyType.GetGenericArguments()[0];
                        Backlinks.Add(pm);
                        continue;
                    }
                    if (typeof(RealmObjectBase).IsAssignableFrom(p.PropertyType))
                    {
                        pm.Kind = Kind.Ref;
                        pm.Elem = p.PropertyType;
                    }
                    else if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(IList<>))
                    {
                        pm.Kind = Kind.List;
                        pm.Elem = p.PropertyType.GetGenericArguments()[0];
                    }
                    if (p.IsDefined(typeof(PrimaryKeyAttribute))) Pk = pm;
                    Props.Add(pm);
                }
            }
        }

        public RealmObjectBase Create() => Helper?.CreateInstance() ?? (RealmObjectBase)Activator.CreateInstance(Type, true);

        /// <summary>Called from the base constructor: gives list properties a RealmList and backlinks their query.</summary>
        public void Init(RealmObjectBase o)
        {
            foreach (var pm in Props)
            {
                if (pm.Kind != Kind.List || pm.Woven || pm.Backing == null) continue;
                var current = pm.Backing.GetValue(o);
                if (current is IRealmList) continue;
                pm.Backing.SetValue(o, Activator.CreateInstance(typeof(RealmList<>).MakeGenericType(pm.Elem), o, current));
            }
            foreach (var pm in Backlinks)
            {
                pm.Backing?.SetValue(o, sLinks.MakeGenericMethod(pm.Elem).Invoke(null, new object[] { o, pm.LinkName }));
            }
        }

        private static IQueryable<T> Links<T>(RealmObjectBase target, string property) where T : RealmObjectBase
        {
            return LinksOf<T>(target, property).AsQueryable();
        }

        private static IEnumerable<T> LinksOf<T>(RealmObjectBase target, string property) where T : RealmObjectBase
        {
            if (target._store == null || target._removed) yield break;
            var pm = For(typeof(T)).Props.First(p => p.Name == property);
            foreach (var o in target._store.Objects(typeof(T)))
            {
                var v = pm.Get(o);
                if (v == target || (v is IRealmList list && list.Raw.Contains(target))) yield return (T)o;
            }
        }
    }
}

namespace Realms.Schema
{
    /// <summary>The classes that may be stored, by class name as the file names them.</summary>
    public class RealmSchema
    {
        private static readonly ConcurrentDictionary<string, Type> sTypes = new ConcurrentDictionary<string, Type>();

        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
            foreach (var t in types) sTypes[t.Name] = t;
        }

        internal static void Register(Type t) => sTypes.TryAdd(t.Name, t);

        internal static Type Find(string name)
        {
            if (sTypes.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var x in types)
                {
                    if (!x.IsAbstract && typeof(RealmObjectBase).IsAssignableFrom(x)) sTypes.TryAdd(x.Name, x);
                }
            }
            return sTypes.TryGetValue(name, out t) ? t : null;
        }
    }
}
