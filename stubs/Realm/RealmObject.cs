// Stand-in for Realm (Realms, Realms.Weaving): not the real library; stored objects, their values and lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Realms
{
    /// <summary>
    /// A stored object. Plain subclasses keep their values in their own properties; woven ones
    /// (with [Woven]) keep them, once managed, in the value table behind GetValue/SetValue.
    /// </summary>
    public abstract class RealmObjectBase : INotifyPropertyChanged
    {
        internal Store _store;
        internal long _id;
        internal bool _removed;
        internal readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>The values the object was last saved with, and the text saved (see Store.Saved).</summary>
        internal object[] _saved;
        internal Newtonsoft.Json.Linq.JRaw _json;

        protected RealmObjectBase()
        {
            Meta.For(GetType()).Init(this);
        }

        public bool IsManaged => _store != null;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected RealmValue GetValue(string propertyName)
        {
            return new RealmValue(_values.TryGetValue(propertyName, out var v) ? v : null);
        }

        protected void SetValue(string propertyName, RealmValue value)
        {
            _store.CheckWrite();
            _values[propertyName] = value.Raw;
            RaisePropertyChanged(propertyName);
        }

        protected void SetValueUnique(string propertyName, RealmValue value)
        {
            if (_values.TryGetValue(propertyName, out var old) && !Equals(Store.Key(old), Store.Key(value.Raw)))
            {
                throw new InvalidOperationException("Once set, primary key properties may not be modified.");
            }
            SetValue(propertyName, value);
        }
    }

    public abstract class RealmObject : RealmObjectBase
    {
    }

    /// <summary>One stored value as woven properties read and write it.</summary>
    public readonly struct RealmValue
    {
        internal object Raw { get; }

        internal RealmValue(object raw) { Raw = raw; }

        private T To<T>() where T : struct => Raw == null ? default : (T)Convert.ChangeType(Raw, typeof(T));
        private T? ToNullable<T>() where T : struct => Raw == null ? (T?)null : To<T>();

        public static implicit operator RealmValue(int v) => new RealmValue(v);
        public static implicit operator RealmValue(long v) => new RealmValue(v);
        public static implicit operator RealmValue(bool v) => new RealmValue(v);
        public static implicit operator RealmValue(string v) => new RealmValue(v);
        public static implicit operator RealmValue(int? v) => new RealmValue(v);
        public static implicit operator RealmValue(long? v) => new RealmValue(v);
        public static implicit operator RealmValue(bool? v) => new RealmValue(v);

        public static explicit operator int(RealmValue v) => v.To<int>();
        public static explicit operator long(RealmValue v) => v.To<long>();
        public static explicit operator bool(RealmValue v) => v.To<bool>();
        public static explicit operator string(RealmValue v) => v.Raw?.ToString();
        public static explicit operator int?(RealmValue v) => v.ToNullable<int>();
        public static explicit operator long?(RealmValue v) => v.ToNullable<long>();
        public static explicit operator bool?(RealmValue v) => v.ToNullable<bool>();
    }

    internal interface IRealmList
    {
        IList Raw { get; }
    }

    /// <summary>
    /// The list behind an IList property. An object put into the list of a managed object is
    /// added to that object's realm, as Realm does.
    /// </summary>
    internal sealed class RealmList<T> : Collection<T>, IRealmList, IEnumerable<T>
    {
        private readonly RealmObjectBase _owner;

        public RealmList(RealmObjectBase owner, IEnumerable<T> items) : base(new List<T>(items ?? Array.Empty<T>()))
        {
            _owner = owner;
        }

        public IList Raw => (IList)Items;

        // A realm reads a consistent view: a reader enumerates a copy, so another thread's write doesn't break it.
        IEnumerator<T> IEnumerable<T>.GetEnumerator() { lock (Raw) return new List<T>(Items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();

        private void Adopt(T item)
        {
            if (_owner._store == null) return;
            _owner._store.CheckWrite();
            if (item is RealmObjectBase obj && obj._store == null)
            {
                _owner._store.Add(obj, false);
            }
        }

        protected override void InsertItem(int index, T item) { Adopt(item); lock (Raw) base.InsertItem(index, item); }
        protected override void SetItem(int index, T item) { Adopt(item); lock (Raw) base.SetItem(index, item); }
        protected override void RemoveItem(int index) { _owner._store?.CheckWrite(); lock (Raw) base.RemoveItem(index); }
        protected override void ClearItems() { _owner._store?.CheckWrite(); lock (Raw) base.ClearItems(); }
    }
}

namespace Realms.Weaving
{
    /// <summary>Per-class hook of a woven class: creates instances and copies unmanaged values in on add.</summary>
    public interface IRealmObjectHelper
    {
        RealmObjectBase CreateInstance();
        void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults);
        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}
