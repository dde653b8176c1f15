// Stand-in for Android (Mono.Android): not the real Mono.Android. android.content: contexts, intents,
// receivers, shared preferences (kept in a file) and content resolvers. An intent that names a class
// starts that class here: activities run their lifecycle, services their start, receivers OnReceive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x04000000, LaunchedFromHistory = 0x00100000, ClearTask = 0x00008000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2
    }

    public enum FileCreationMode { Private = 0, Append = 0x8000 }

    /// <summary>android.content.Context: files live under $DRARINIX_DATA (or ~/.drarinix).</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string ActivityService = "activity";
        public const string PowerService = "power";
        public const string TelephonyService = "phone";
        public const string InputMethodService = "input_method";
        public const string StorageService = "storage";
        public const string ClipboardService = "clipboard";

        private static readonly Dictionary<string, object> services = new Dictionary<string, object>();

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>The app's data folder.</summary>
        internal static string DataRoot
        {
            get
            {
                var root = System.Environment.GetEnvironmentVariable("DRARINIX_DATA");
                if (string.IsNullOrEmpty(root))
                    root = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".drarinix");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        internal static Java.IO.File Dir(params string[] parts)
        {
            var path = System.IO.Path.Combine(new[] { DataRoot }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual Context ApplicationContext => (Context)Application.Context ?? this;
        public virtual string PackageName => "com.drarinix.android.aumail";
        public virtual Java.IO.File FilesDir => Dir();
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File NoBackupFilesDir => Dir("no_backup");
        public virtual Java.IO.File ExternalCacheDir => Dir("external", "cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => type == null ? Dir("external", "files") : Dir("external", "files", type);
        public virtual Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(FilesDir, name);
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(GetFileStreamPath(name).Path, mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public virtual Context CreateDeviceProtectedStorageContext() => this;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public virtual Android.Content.Res.Resources.Theme Theme => Resources.NewTheme();
        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;
        public virtual PM.PackageManager PackageManager => PM.PackageManager.Instance;
        public virtual PM.ApplicationInfo ApplicationInfo => PackageManager.GetApplicationInfo(PackageName, 0);
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Android.Views.LayoutInflater LayoutInflater => new Android.Views.LayoutInflater(this);

        public virtual string GetString(int resId) => Resources.GetString(resId);
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public virtual object GetSystemService(string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        NotificationService => new NotificationManager(),
                        AlarmService => new AlarmManager(),
                        ConnectivityService => new Android.Net.ConnectivityManager(),
                        ActivityService => new ActivityManager(),
                        PowerService => new Android.OS.PowerManager(),
                        TelephonyService => new Android.Telephony.TelephonyManager(),
                        InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        StorageService => new Android.OS.Storage.StorageManager(),
                        ClipboardService => new ClipboardManager(),
                        _ => null,
                    };
                    if (service != null)
                        services[name] = service;
                }
                return service;
            }
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual PM.Permission CheckSelfPermission(string permission) => PM.PackageManager.Instance.CheckPermission(permission, PackageName);

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual void SendBroadcast(Intent intent) => AndroidHost.SendBroadcast(this, intent);
        public virtual void SendBroadcast(Intent intent, string receiverPermission) => SendBroadcast(intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => AndroidHost.RegisterReceiver(receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.UnregisterReceiver(receiver);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public ComponentName(Context context, string className) : this(context.PackageName, className) { }
        public ComponentName(Context context, Type type) : this(context.PackageName, type.FullName) { Type = type; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> items = new List<Item>();
        public ClipData(Item item) { items.Add(item); }
        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];
        public string Label { get; private set; }
        public static ClipData NewPlainText(string label, string text) => new ClipData(new Item(text)) { Label = label };

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Item(string text) { Text = text; }
            public Android.Net.Uri Uri { get; }
            public string Text { get; }
        }
    }

    /// <summary>android.content.ClipboardManager: the device's one clipboard, while the program runs.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        private static ClipData primaryClip;
        public ClipData PrimaryClip { get => primaryClip; set => primaryClip = value; }
        public bool HasPrimaryClip => primaryClip != null;
    }

    /// <summary>android.content.Intent: an action, data, flags, extras and the class it names.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT";
        public const string ActionInsertOrEdit = "android.intent.action.INSERT_OR_EDIT";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionLockedBootCompleted = "android.intent.action.LOCKED_BOOT_COMPLETED";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string ActionMyPackageReplaced = "android.intent.action.MY_PACKAGE_REPLACED";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        private readonly List<string> categories = new List<string>();
        private Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }
        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type) : this(packageContext, type) { Action = action; Data = uri; }
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component; Package = o.Package; ClipData = o.ClipData;
            categories.AddRange(o.categories);
            if (o.extras != null) extras = new Bundle(o.extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public string Package { get; set; }
        public ClipData ClipData { get; set; }
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        private Bundle Bag => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndTypeAndNormalize(Android.Net.Uri data, string type) { Data = data; Type = type?.ToLowerInvariant(); return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent SetClassName(Context packageContext, string className) { Component = new ComponentName(packageContext, className); return this; }
        public Intent SetClassName(string packageName, string className) { Component = new ComponentName(packageName, className); return this; }

        public Intent PutExtra(string name, string value) { Bag.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Bag.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Bag.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Bag.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { Bag.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { Bag.Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Bag.PutParcelable(name, value); return this; }
        public Intent PutExtras(Intent src) { if (src.extras != null) Bag.PutAll(src.extras); return this; }
        public Intent PutExtra(string name, Java.Util.ArrayList value) { Bag.PutStringArrayList(name, value?.Cast<object>().Select(o => o?.ToString()).ToList()); return this; }

        public string GetStringExtra(string name) => extras?.GetString(name);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public string GetCharSequenceExtra(string name) => extras?.Get(name)?.ToString();
        public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public byte[] GetByteArrayExtra(string name) => extras?.Raw(name) as byte[];
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get(name) as Java.Lang.Object;
        public System.Collections.IList GetParcelableArrayListExtra(string name) => (extras?.Raw(name) as IEnumerable<IParcelable>)?.ToList();
        public override string ToString() => "Intent { act=" + Action + " dat=" + DataString + " cmp=" + Component?.ClassName + " }";

        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();
        private readonly List<string> schemes = new List<string>();
        public IntentFilter(string action) { actions.Add(action); }
        internal bool Matches(Intent intent) => intent.Action != null && actions.Contains(intent.Action)
            && (schemes.Count == 0 || (intent.Data != null && schemes.Contains(intent.Data.Scheme)));
    }

    [Register("android/content/BroadcastReceiver")]
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
        public void SetResultExtras(Bundle extras) => resultExtras = extras;
        private Bundle resultExtras;
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2 }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public static class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    /// <summary>android.content.SharedPreferences.</summary>
    public interface ISharedPreferences : IJavaObject
    {
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    /// <summary>Preferences of one name, kept as XML in shared_prefs/NAME.xml under the data folder.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();
        private readonly string path;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        private SharedPreferences(string path)
        {
            this.path = path;
            if (!System.IO.File.Exists(path))
                return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var v = (string)e.Attribute("value");
                values[key] = e.Name.LocalName switch
                {
                    "boolean" => bool.Parse(v),
                    "int" => int.Parse(v),
                    "long" => long.Parse(v),
                    "float" => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture),
                    "set" => (object)new HashSet<string>(e.Elements().Select(x => x.Value)),
                    _ => e.Value,
                };
            }
        }

        internal static SharedPreferences Open(string name)
        {
            var path = System.IO.Path.Combine(Context.Dir("shared_prefs").Path, name + ".xml");
            lock (opened)
            {
                if (!opened.TryGetValue(path, out var prefs))
                    opened[path] = prefs = new SharedPreferences(path);
                return prefs;
            }
        }

        private void Save()
        {
            var root = new XElement("map");
            foreach (var kv in values)
            {
                XElement e = kv.Value switch
                {
                    bool b => new XElement("boolean", new XAttribute("value", b ? "true" : "false")),
                    int i => new XElement("int", new XAttribute("value", i)),
                    long l => new XElement("long", new XAttribute("value", l)),
                    float f => new XElement("float", new XAttribute("value", f.ToString(System.Globalization.CultureInfo.InvariantCulture))),
                    ICollection<string> set => new XElement("set", set.Select(s => new XElement("string", s))),
                    _ => new XElement("string", kv.Value?.ToString()),
                };
                e.SetAttributeValue("name", kv.Key);
                root.Add(e);
            }
            var tmp = path + ".tmp";
            new XDocument(root).Save(tmp);
            System.IO.File.Move(tmp, path, true);
        }

        private T Get<T>(string key, T defValue)
        {
            lock (values)
                return values.TryGetValue(key, out var v) && v is T t ? t : defValue;
        }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private bool clear;
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            private ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
            public void Apply() => Commit();
            public bool Commit()
            {
                List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners;
                lock (prefs.values)
                {
                    if (clear)
                        prefs.values.Clear();
                    foreach (var kv in changes)
                    {
                        if (kv.Value == null)
                            prefs.values.Remove(kv.Key);
                        else
                            prefs.values[kv.Key] = kv.Value;
                    }
                    prefs.Save();
                }
                lock (prefs.listeners)
                    listeners = prefs.listeners.ToList();
                foreach (var key in changes.Keys)
                    foreach (var l in listeners)
                        l.OnSharedPreferenceChanged(prefs, key);
                changes.Clear();
                clear = false;
                return true;
            }
        }
    }

    public class ContentValues : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Put(string key, string value) => values[key] = value;
        public void Put(string key, int value) => values[key] = value;
        public string GetAsString(string key) => values.TryGetValue(key, out var v) ? v?.ToString() : null;
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        protected ContentProvider() { }
        public Context Context => (Context)Application.Context;
        public abstract bool OnCreate();
        public abstract Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
        public abstract string GetType(Android.Net.Uri uri);
        public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
        public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);
        public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);
        public virtual ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) => throw new Java.IO.FileNotFoundException(uri?.ToString());
        public virtual Bundle Call(string method, string arg, Bundle extras) => null;
    }

    public class ContentProviderClient : Java.Lang.Object
    {
        private readonly ContentProvider provider;
        internal ContentProviderClient(ContentProvider provider) { this.provider = provider; }
        public void Close() { }
    }

    /// <summary>android.content.ContentResolver: the phone's providers and this program's by authority, files for file: URIs.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeContent = "content";
        public const string SchemeFile = "file";
        internal static readonly ContentResolver Instance = new ContentResolver();
        private readonly Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();
        private readonly List<(Android.Net.Uri uri, bool descendents, Android.Database.ContentObserver observer)> observers = new List<(Android.Net.Uri, bool, Android.Database.ContentObserver)>();

        internal ContentProvider Provider(Android.Net.Uri uri)
        {
            if (uri?.Authority == null) return null;
            lock (providers)
            {
                if (providers.TryGetValue(uri.Authority, out var p)) return p;
                if ((p = SystemScreens.Provider(uri.Authority)) != null)
                    return providers[uri.Authority] = p;
                foreach (var type in AndroidHost.AppTypes.Where(t => typeof(ContentProvider).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    var attr = type.GetCustomAttribute<ContentProviderAttribute>();
                    if (attr != null && attr.Authorities.Contains(uri.Authority))
                    {
                        p = (ContentProvider)AndroidHost.Create(type);
                        p.OnCreate();
                        return providers[uri.Authority] = p;
                    }
                }
                return null;
            }
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            Provider(uri)?.Query(uri, projection, selection, selectionArgs, sortOrder);
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values) => Provider(url)?.Insert(url, values);
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs) => Provider(url)?.Delete(url, where, selectionArgs) ?? 0;
        public string GetType(Android.Net.Uri url) => Provider(url)?.GetType(url);
        public ContentProviderClient AcquireContentProviderClient(Android.Net.Uri uri) => Provider(uri) is ContentProvider p ? new ContentProviderClient(p) : null;
        // Persisted URI grants are kept across starts, as Android keeps them: uri-permissions.txt in the data folder.
        private readonly object persisted = new object();
        private static string PersistedPath => System.IO.Path.Combine(Context.DataRoot, "uri-permissions.txt");
        private static List<UriPermission> Persisted() => !System.IO.File.Exists(PersistedPath) ? new List<UriPermission>()
            : System.IO.File.ReadAllLines(PersistedPath).Select(l => l.Split(' ', 2)).Where(f => f.Length == 2)
                .Select(f => new UriPermission(Android.Net.Uri.Parse(f[1]), (ActivityFlags)int.Parse(f[0]))).ToList();
        public IList<UriPermission> PersistedUriPermissions { get { lock (persisted) return Persisted(); } }
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags)
        {
            lock (persisted)
            {
                var list = Persisted();
                list.RemoveAll(p => p.Uri.Equals(uri));
                list.Add(new UriPermission(uri, modeFlags));
                System.IO.File.WriteAllLines(PersistedPath, list.Select(p => (int)p.Flags + " " + p.Uri));
            }
        }
        public Bundle Call(Android.Net.Uri uri, string method, string arg, Bundle extras) =>
            Provider(uri) is ContentProvider p ? p.Call(method, arg, extras) : throw new Java.Lang.IllegalArgumentException("Unknown authority " + uri?.Authority);

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri.Scheme == SchemeFile) return System.IO.File.OpenRead(uri.Path);
            var fd = Provider(uri)?.OpenFile(uri, "r") ?? throw new Java.IO.FileNotFoundException(uri.ToString());
            return System.IO.File.OpenRead(fd.Path);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri) => OpenOutputStream(uri, "w");
        public Stream OpenOutputStream(Android.Net.Uri uri, string mode)
        {
            if (uri.Scheme == SchemeFile) return System.IO.File.Create(uri.Path);
            var fd = Provider(uri)?.OpenFile(uri, mode) ?? throw new Java.IO.FileNotFoundException(uri.ToString());
            return System.IO.File.Create(fd.Path);
        }

        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode) =>
            uri.Scheme == SchemeFile ? ParcelFileDescriptor.Open(new Java.IO.File(uri.Path), ParcelFileMode.ReadWrite) : Provider(uri)?.OpenFile(uri, mode);

        public void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendents, Android.Database.ContentObserver observer)
        {
            lock (observers) observers.Add((uri, notifyForDescendents, observer));
        }

        public void UnregisterContentObserver(Android.Database.ContentObserver observer)
        {
            lock (observers) observers.RemoveAll(o => o.observer == observer);
        }

        public void NotifyChange(Android.Net.Uri uri, Android.Database.ContentObserver observer)
        {
            List<Android.Database.ContentObserver> hit;
            lock (observers)
                hit = observers.Where(o => o.uri.ToString() == uri.ToString() || (o.descendents && uri.ToString().StartsWith(o.uri.ToString())))
                    .Select(o => o.observer).ToList();
            foreach (var o in hit)
                o.DispatchChange(false, uri);
        }
    }

    public sealed class UriPermission : Java.Lang.Object
    {
        internal UriPermission(Android.Net.Uri uri, ActivityFlags flags) { Uri = uri; Flags = flags; IsReadPermission = (flags & ActivityFlags.GrantReadUriPermission) != 0; IsWritePermission = (flags & ActivityFlags.GrantWriteUriPermission) != 0; }
        public Android.Net.Uri Uri { get; }
        internal ActivityFlags Flags { get; }
        public bool IsReadPermission { get; }
        public bool IsWritePermission { get; }
    }

    public abstract class AsyncQueryHandler : Android.OS.Handler
    {
        private readonly ContentResolver resolver;
        protected AsyncQueryHandler(ContentResolver cr) { resolver = cr; }
        public void StartQuery(int token, Java.Lang.Object cookie, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string orderBy)
        {
            var cursor = resolver.Query(uri, projection, selection, selectionArgs, orderBy);
            OnQueryComplete(token, cookie, cursor);
        }
        protected virtual void OnQueryComplete(int token, Java.Lang.Object cookie, Android.Database.ICursor cursor) { }
    }
}
