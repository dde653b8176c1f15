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
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x04000000,
        LaunchedFromHistory = 0x00100000, ClearTask = 0x00008000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2,
        ExcludeFromRecents = 0x00800000, ReorderToFront = 0x00020000,
    }

    public enum FileCreationMode { Private = 0, Append = 0x8000 }

    [Flags]
    public enum ReceiverFlags { Exported = 2, NotExported = 4 }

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
        public const string WindowService = "window";
        public const string LayoutInflaterService = "layout_inflater";
        public const string UserService = "user";
        public const string JobSchedulerService = "jobscheduler";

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
        public virtual string PackageResourcePath => DataRoot;
        public virtual Java.IO.File FilesDir => Dir();
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File NoBackupFilesDir => Dir("no_backup");
        public virtual Java.IO.File DataDir => Dir();
        public virtual Java.IO.File ExternalCacheDir => Dir("external", "cache");
        public virtual Java.IO.File ObbDir => Dir("obb");
        public virtual Java.IO.File GetExternalFilesDir(string type) => type == null ? Dir("external", "files") : Dir("external", "files", type);
        public virtual Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Dir("app_" + name);
        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Dir("databases"), name);
        public virtual Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(FilesDir, name);
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(GetFileStreamPath(name).Path, mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public virtual Stream OpenFileInput(string name) => System.IO.File.OpenRead(GetFileStreamPath(name).Path);
        public virtual bool DeleteFile(string name) => GetFileStreamPath(name).Delete();
        public virtual bool DeleteDatabase(string name) => GetDatabasePath(name).Delete();
        public virtual string[] FileList() => FilesDir.List();
        public virtual Context CreateDeviceProtectedStorageContext() => this;
        public virtual bool IsDeviceProtectedStorage => false;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public virtual Android.Content.Res.Resources.Theme Theme => Resources.NewTheme();
        public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.Instance;
        public virtual PM.PackageManager PackageManager => PM.PackageManager.Instance;
        public virtual PM.ApplicationInfo ApplicationInfo => PackageManager.GetApplicationInfo(PackageName, 0);
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual Android.Views.LayoutInflater LayoutInflater => new Android.Views.LayoutInflater(this);
        public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;
        public virtual Context BaseContext => this;

        public virtual string GetString(int resId) => Resources.GetString(resId);
        public virtual string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(GetString(resId));
        public virtual Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id, Theme);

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
                        _ => null,
                    };
                    if (service != null)
                        services[name] = service;
                }
                return service;
            }
        }

        public virtual Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) =>
            (Java.Lang.Object)services.Values.FirstOrDefault(s => serviceClass.Type.IsInstanceOfType(s));

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual PM.Permission CheckSelfPermission(string permission) => PM.PackageManager.Instance.CheckPermission(permission, PackageName);
        public virtual PM.Permission CheckCallingOrSelfPermission(string permission) => CheckSelfPermission(permission);
        public virtual void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }
        public virtual void RevokeUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) { }

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent intent) => AndroidHost.StartService(this, intent);
        public virtual ComponentName StartForegroundService(Intent intent) => AndroidHost.StartService(this, intent);
        public virtual bool StopService(Intent intent) => AndroidHost.StopService(intent);
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => false;
        public virtual void UnbindService(IServiceConnection conn) { }
        public virtual void SendBroadcast(Intent intent) => AndroidHost.SendBroadcast(this, intent);
        public virtual void SendBroadcast(Intent intent, string receiverPermission) => SendBroadcast(intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => AndroidHost.RegisterReceiver(receiver, filter);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => AndroidHost.RegisterReceiver(receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.UnregisterReceiver(receiver);
    }

    [Flags]
    public enum Bind { AutoCreate = 1 }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class ContextWrapper : Context
    {
        private readonly Context baseContext;
        public ContextWrapper() { }
        public ContextWrapper(Context @base) { baseContext = @base; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public override Context BaseContext => baseContext ?? this;
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public ComponentName(Context context, string className) : this(context.PackageName, className) { }
        public ComponentName(Context context, Type type) : this(context.PackageName, type.FullName) { Type = type; }
        public ComponentName(Context context, Java.Lang.Class cls) : this(context, cls.Type) { }
        public string PackageName { get; }
        public string ClassName { get; }
        public string ShortClassName => ClassName;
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
        public void AddItem(Item item) => items.Add(item);
        public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(new Item(uri));

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Item(string text) { Text = text; }
            public Android.Net.Uri Uri { get; }
            public string Text { get; }
        }
    }

    /// <summary>android.content.Intent: an action, data, flags, extras and the class it names.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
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
        public const string ActionPackageReplaced = "android.intent.action.PACKAGE_REPLACED";
        public const string ActionTimeChanged = "android.intent.action.TIME_SET";
        public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
        public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
        public const string ActionUserPresent = "android.intent.action.USER_PRESENT";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";

        private readonly List<string> categories = new List<string>();
        private Bundle extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }
        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type) { }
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
        public ICollection<string> Categories => categories;
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        private Bundle Bag => extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetDataAndTypeAndNormalize(Android.Net.Uri data, string type) { Data = data; Type = type?.ToLowerInvariant(); return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public bool HasCategory(string category) => categories.Contains(category);
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent SetClass(Context packageContext, Java.Lang.Class cls) => SetClass(packageContext, cls.Type);
        public Intent SetClassName(Context packageContext, string className) { Component = new ComponentName(packageContext, className); return this; }
        public Intent SetClassName(string packageName, string className) { Component = new ComponentName(packageName, className); return this; }

        public Intent PutExtra(string name, string value) { Bag.PutString(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Bag.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int value) { Bag.PutInt(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { Bag.Put(name, value); return this; }
        public Intent PutExtra(string name, long value) { Bag.PutLong(name, value); return this; }
        public Intent PutExtra(string name, long[] value) { Bag.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Bag.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { Bag.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { Bag.Put(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { Bag.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { Bag.PutParcelable(name, value); return this; }
        public Intent PutExtra(string name, IParcelable[] value) { Bag.Put(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.ICharSequence value) { Bag.Put(name, value?.ToString()); return this; }
        public Intent PutExtras(Bundle extras) { Bag.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { if (src.extras != null) Bag.PutAll(src.extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { Bag.PutStringArrayList(name, value); return this; }
        public Intent PutExtra(string name, Java.Util.ArrayList value) { Bag.PutStringArrayList(name, value?.Cast<object>().Select(o => o?.ToString()).ToList()); return this; }
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { Bag.Put(name, value?.ToList()); return this; }
        public void RemoveExtra(string name) => extras?.Remove(name);
        public bool HasExtra(string name) => extras?.ContainsKey(name) ?? false;

        public string GetStringExtra(string name) => extras?.GetString(name);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public string GetCharSequenceExtra(string name) => extras?.Get(name)?.ToString();
        public Java.Lang.ICharSequence GetCharSequenceExtraFormatted(string name) => extras?.Get(name) is object o ? new Java.Lang.String(o.ToString()) : null;
        public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public byte[] GetByteArrayExtra(string name) => extras?.Raw(name) as byte[];
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get(name) as Java.Lang.Object;
        public System.Collections.IList GetParcelableArrayListExtra(string name) => (extras?.Raw(name) as IEnumerable<IParcelable>)?.ToList();
        public IParcelable[] GetParcelableArrayExtra(string name) => extras?.Raw(name) as IParcelable[];

        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target).PutExtra(ExtraTitle, title);
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());
        public ComponentName ResolveActivity(PM.PackageManager pm) => Component;
        public string ToUri(IntentUriType flags) => "intent:" + DataString + "#Intent;action=" + Action + ";end";
        public override string ToString() => "Intent { act=" + Action + " dat=" + DataString + " cmp=" + Component?.ClassName + " }";

        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    [Flags]
    public enum IntentUriType { None = 0, Scheme = 1 }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();
        private readonly List<string> categories = new List<string>();
        private readonly List<string> schemes = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public IntentFilter(string action, string dataType) { actions.Add(action); }
        public int Priority { get; set; }
        public void AddAction(string action) => actions.Add(action);
        public void AddCategory(string category) => categories.Add(category);
        public void AddDataScheme(string scheme) => schemes.Add(scheme);
        public bool HasAction(string action) => actions.Contains(action);
        public int CountActions() => actions.Count;
        public string GetAction(int index) => actions[index];
        internal bool Matches(Intent intent) => intent.Action != null && actions.Contains(intent.Action)
            && (schemes.Count == 0 || (intent.Data != null && schemes.Contains(intent.Data.Scheme)));
    }

    [Register("android/content/BroadcastReceiver")]
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
        public Result ResultCode { get; set; }
        public string ResultData { get; set; }
        public bool IsOrderedBroadcast => false;
        public bool IsInitialStickyBroadcast => false;
        public void SetResultCode(Result code) => ResultCode = code;
        public void SetResultData(string data) => ResultData = data;
        public Bundle GetResultExtras(bool makeMap) => resultExtras ??= makeMap ? new Bundle() : null;
        public void SetResultExtras(Bundle extras) => resultExtras = extras;
        public void SetResult(Result code, string data, Bundle extras) { ResultCode = code; ResultData = data; resultExtras = extras; }
        public void AbortBroadcast() { }
        public PendingResult GoAsync() => new PendingResult();
        private Bundle resultExtras;

        public class PendingResult : Java.Lang.Object
        {
            public void Finish() { }
        }
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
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

    public interface IDialogInterfaceOnKeyListener : IJavaObject
    {
        bool OnKey(IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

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
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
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

        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get(key, defValues);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Remove(listener); }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private bool clear;
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            private ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values == null ? null : new HashSet<string>(values));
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
        public void Put(string key, long value) => values[key] = value;
        public void Put(string key, bool value) => values[key] = value;
        public void Put(string key, double value) => values[key] = value;
        public void Put(string key, byte[] value) => values[key] = value;
        public void PutNull(string key) => values[key] = null;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetAsString(string key) => Get(key)?.ToString();
        public Java.Lang.Integer GetAsInteger(string key) => Get(key) is object v ? new Java.Lang.Integer(Convert.ToInt32(v)) : null;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys;
        public int Size() => values.Count;
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        protected ContentProvider() { }
        protected ContentProvider(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context Context => (Context)Application.Context;
        public string CallingPackage => Context?.PackageName;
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
        public Android.Database.ICursor Query(Android.Net.Uri url, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
            provider?.Query(url, projection, selection, selectionArgs, sortOrder);
        public bool Release() => true;
        public void Close() { }
    }

    /// <summary>android.content.ContentResolver: providers of this program by authority, files for file: URIs.</summary>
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
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, Bundle queryArgs, Android.OS.CancellationSignal cancellationSignal) =>
            Provider(uri)?.Query(uri, projection, null, null, null);
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values) => Provider(url)?.Insert(url, values);
        public int Delete(Android.Net.Uri url, string where, string[] selectionArgs) => Provider(url)?.Delete(url, where, selectionArgs) ?? 0;
        public int Update(Android.Net.Uri uri, ContentValues values, string where, string[] selectionArgs) => Provider(uri)?.Update(uri, values, where, selectionArgs) ?? 0;
        public string GetType(Android.Net.Uri url) => Provider(url)?.GetType(url);
        public ContentProviderClient AcquireContentProviderClient(Android.Net.Uri uri) => Provider(uri) is ContentProvider p ? new ContentProviderClient(p) : null;
        public ContentProviderClient AcquireUnstableContentProviderClient(Android.Net.Uri uri) => AcquireContentProviderClient(uri);
        public ContentProviderClient AcquireUnstableContentProviderClient(string name) => AcquireContentProviderClient(Android.Net.Uri.Parse("content://" + name));
        private readonly List<UriPermission> persisted = new List<UriPermission>();
        public IList<UriPermission> PersistedUriPermissions { get { lock (persisted) return persisted.ToList(); } }
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags)
        {
            lock (persisted)
            {
                persisted.RemoveAll(p => p.Uri.Equals(uri));
                persisted.Add(new UriPermission(uri, modeFlags));
            }
        }
        public void ReleasePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) { lock (persisted) persisted.RemoveAll(p => p.Uri.Equals(uri)); }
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
        internal UriPermission(Android.Net.Uri uri, ActivityFlags flags) { Uri = uri; IsReadPermission = (flags & ActivityFlags.GrantReadUriPermission) != 0; IsWritePermission = (flags & ActivityFlags.GrantWriteUriPermission) != 0; }
        public Android.Net.Uri Uri { get; }
        public bool IsReadPermission { get; }
        public bool IsWritePermission { get; }
        public long PersistedTime { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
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
        public void CancelOperation(int token) { }
        protected virtual void OnQueryComplete(int token, Java.Lang.Object cookie, Android.Database.ICursor cursor) { }
    }
}
