// Stand-in for Android (Mono.Android): not the real Mono.Android. android.net, .util (Log to the
// console), .database, .provider, .telephony, .media, .preference and the small namespaces beside them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Android.Content;
using Android.Runtime;

namespace Android.Net
{
    /// <summary>android.net.Uri over System.Uri (or the raw string when it is not absolute).</summary>
    public class Uri : Java.Lang.Object, Android.OS.IParcelable, IComparable
    {
        private readonly string text;
        private readonly System.Uri uri;
        private Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out uri);
        }
        public static readonly Uri Empty = new Uri("");
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new Uri(baseUri.text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));
        public static string Encode(string s) => System.Uri.EscapeDataString(s);
        public static string Decode(string s) => System.Uri.UnescapeDataString(s);
        public string Scheme => uri?.Scheme ?? (text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null);
        public string Authority => uri == null || uri.Authority == "" ? null : uri.Authority;
        public string Host => uri == null || uri.Host == "" ? null : uri.Host;
        public int Port => uri?.IsDefaultPort == false ? uri.Port : -1;
        public string Path => uri == null ? null : System.Uri.UnescapeDataString(uri.AbsolutePath);
        public string EncodedPath => uri?.AbsolutePath;
        public string Query => uri == null || uri.Query == "" ? null : System.Uri.UnescapeDataString(uri.Query.Substring(1));
        public string EncodedQuery => uri == null || uri.Query == "" ? null : uri.Query.Substring(1);
        public string Fragment => uri == null || uri.Fragment == "" ? null : System.Uri.UnescapeDataString(uri.Fragment.Substring(1));
        public string SchemeSpecificPart => Scheme == null ? text : System.Uri.UnescapeDataString(text.Substring(Scheme.Length + 1).Split('#')[0]);
        public string LastPathSegment => PathSegments.LastOrDefault();
        public IList<string> PathSegments => (Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        public bool IsAbsolute => Scheme != null;
        public bool IsHierarchical => uri != null;
        public string GetQueryParameter(string key)
        {
            foreach (var part in (EncodedQuery ?? "").Split('&'))
            {
                var kv = part.Split('=', 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key)
                    return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            return null;
        }
        public ICollection<string> QueryParameterNames => (EncodedQuery ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => System.Uri.UnescapeDataString(p.Split('=')[0])).ToList();
        public Builder BuildUpon() => new Builder(this);
        public Uri NormalizeScheme() => new Uri(Scheme == null ? text : Scheme.ToLowerInvariant() + text.Substring(Scheme.Length));
        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
        public int CompareTo(object obj) => string.CompareOrdinal(text, obj?.ToString());
        public int DescribeContents() => 0;
        public void WriteToParcel(Android.OS.Parcel dest, Android.OS.ParcelableWriteFlags flags) => dest.WriteString(text);

        public sealed class Builder : Java.Lang.Object
        {
            private string scheme, authority, path = "", query, fragment;
            public Builder() { }
            internal Builder(Uri u)
            {
                scheme = u.Scheme; authority = u.Authority; path = u.EncodedPath ?? ""; query = u.EncodedQuery; fragment = u.Fragment;
            }
            public Builder Scheme(string scheme) { this.scheme = scheme; return this; }
            public Builder Authority(string authority) { this.authority = authority; return this; }
            public Builder EncodedAuthority(string authority) { this.authority = authority; return this; }
            public Builder Path(string path) { this.path = string.Join("/", (path ?? "").Split('/').Select(System.Uri.EscapeDataString)); return this; }
            public Builder EncodedPath(string path) { this.path = path; return this; }
            public Builder AppendPath(string segment) { path = path.TrimEnd('/') + "/" + System.Uri.EscapeDataString(segment); return this; }
            public Builder AppendEncodedPath(string segment) { path = path.TrimEnd('/') + "/" + segment; return this; }
            public Builder AppendQueryParameter(string key, string value)
            {
                var p = System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
                query = query == null ? p : query + "&" + p;
                return this;
            }
            public Builder EncodedQuery(string query) { this.query = query; return this; }
            public Builder Query(string query) { this.query = query == null ? null : System.Uri.EscapeDataString(query); return this; }
            public Builder Fragment(string fragment) { this.fragment = fragment; return this; }
            public Builder ClearQuery() { query = null; return this; }
            public Uri Build()
            {
                var s = scheme == null ? "" : scheme + ":";
                if (authority != null) s += "//" + authority;
                if (path.Length > 0 && authority != null && !path.StartsWith("/")) s += "/";
                s += path;
                if (query != null) s += "?" + query;
                if (fragment != null) s += "#" + System.Uri.EscapeDataString(fragment);
                return new Uri(s);
            }
            public override string ToString() => Build().ToString();
        }
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Dummy = 8, Ethernet = 9, Bluetooth = 7, Vpn = 17 }

    public enum NetCapability { Mms = 0, Internet = 12, NotRestricted = 13, NotMetered = 11, Validated = 16, NotVpn = 15 }

    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }

    public enum NetworkInfoState { Connecting, Connected, Suspended, Disconnecting, Disconnected, Unknown }

    /// <summary>The machine's network, read from its interfaces.</summary>
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
        public bool IsConnectedOrConnecting => IsConnected;
        public bool IsAvailable => IsConnected;
        public bool IsRoaming => false;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string TypeName => "WIFI";
        public string SubtypeName => "";
        public NetworkInfoState GetState() => IsConnected ? NetworkInfoState.Connected : NetworkInfoState.Disconnected;
        public override string ToString() => "[type: WIFI, state: " + GetState() + "]";
    }

    public class Network : Java.Lang.Object
    {
        internal Network(long handle) { NetworkHandle = handle; }
        public long NetworkHandle { get; }
        public override bool Equals(object obj) => obj is Network n && n.NetworkHandle == NetworkHandle;
        public override int GetHashCode() => NetworkHandle.GetHashCode();
    }

    public class NetworkCapabilities : Java.Lang.Object
    {
        public bool HasCapability(NetCapability capability) => true;
        public bool HasTransport(TransportType transportType) => transportType == TransportType.Wifi;
        public int LinkDownstreamBandwidthKbps => 100000;
    }

    public class NetworkRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder AddCapability(NetCapability capability) => this;
            public Builder RemoveCapability(NetCapability capability) => this;
            public Builder AddTransportType(TransportType transportType) => this;
            public NetworkRequest Build() => new NetworkRequest();
        }
    }

    /// <summary>android.net.ConnectivityManager: the machine's network is the active one.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";
        private static bool Up => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
        private static readonly Network main = new Network(100);
        public NetworkInfo ActiveNetworkInfo => Up ? new NetworkInfo(true) : null;
        public Network ActiveNetwork => Up ? main : null;
        public Network BoundNetworkForProcess { get; private set; }
        public bool IsActiveNetworkMetered => false;
        public Network[] GetAllNetworks() => Up ? new[] { main } : new Network[0];
        public NetworkInfo GetNetworkInfo(Network network) => network == null ? null : new NetworkInfo(Up);
        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) => networkType == ConnectivityType.Wifi ? new NetworkInfo(Up) : null;
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
        public bool BindProcessToNetwork(Network network) { BoundNetworkForProcess = network; return true; }
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) { if (Up) networkCallback.OnAvailable(main); else networkCallback.OnUnavailable(); }
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback, int timeoutMs) => RequestNetwork(request, networkCallback);
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback) { if (Up) networkCallback.OnAvailable(main); }
        public void RegisterDefaultNetworkCallback(NetworkCallback networkCallback) { if (Up) networkCallback.OnAvailable(main); }
        public void UnregisterNetworkCallback(NetworkCallback networkCallback) { }
        public void ReleaseNetworkRequest(PendingIntentHolder operation) { }
        public RestrictBackgroundStatus RestrictBackgroundStatus => RestrictBackgroundStatus.Disabled;

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
            public virtual void OnLosing(Network network, int maxMsToLive) { }
            public virtual void OnUnavailable() { }
            public virtual void OnCapabilitiesChanged(Network network, NetworkCapabilities networkCapabilities) { }
        }

        public sealed class PendingIntentHolder { }
    }

    public enum RestrictBackgroundStatus { Disabled = 1, Whitelisted = 2, Enabled = 3 }
}

namespace Android.Util
{
    /// <summary>android.util.Log: written to the console.</summary>
    public static class Log
    {
        private static int Write(string level, string tag, string msg)
        {
            Console.WriteLine(level + "/" + tag + ": " + msg);
            return 0;
        }
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Verbose(string tag, string format, params object[] args) => Write("V", tag, string.Format(format, args));
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write("W", tag, string.Format(format, args));
        public static int Warn(string tag, Java.Lang.Throwable tr, string msg) => Write("W", tag, msg + "\n" + tr);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
        public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Write("E", tag, msg + "\n" + tr);
        public static int Wtf(string tag, string msg) => Write("A", tag, msg);
        public static bool IsLoggable(string tag, LogPriority level) => true;
        public static string GetStackTraceString(Java.Lang.Throwable tr) => tr?.ToString() ?? "";
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;
        public float ScaledDensity { get; set; } = 1f;
        public Android.Util.DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Medium;
        public int WidthPixels { get; set; } = 360;
        public int HeightPixels { get; set; } = 640;
        public float Xdpi { get; set; } = 160;
        public float Ydpi { get; set; } = 160;
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480 }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }
        public int Type { get; set; }
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Px => value,
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            _ => value * metrics.Xdpi / 25.4f,
        };
    }

    public interface IAttributeSet : IJavaObject
    {
    }

    public class SparseArray : Java.Lang.Object
    {
        private readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object>();
        public void Put(int key, Java.Lang.Object value) => items[key] = value;
        public Java.Lang.Object Get(int key) => items.TryGetValue(key, out var v) ? v : null;
        public void Remove(int key) => items.Remove(key);
        public int Size() => items.Count;
    }
}

namespace Android.Database
{
    public enum FieldType { Null = 0, Integer = 1, Float = 2, String = 3, Blob = 4 }

    public interface ICursor : IJavaObject, IDisposable
    {
        int Count { get; }
        int Position { get; }
        int ColumnCount { get; }
        bool IsClosed { get; }
        bool IsAfterLast { get; }
        string[] GetColumnNames();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetColumnName(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        bool MoveToLast();
        bool Move(int offset);
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        double GetDouble(int columnIndex);
        float GetFloat(int columnIndex);
        short GetShort(int columnIndex);
        byte[] GetBlob(int columnIndex);
        bool IsNull(int columnIndex);
        FieldType GetType(int columnIndex);
        Android.OS.Bundle Extras { get; }
        void Close();
        void RegisterContentObserver(ContentObserver observer);
        void UnregisterContentObserver(ContentObserver observer);
        void SetNotificationUri(ContentResolver cr, Android.Net.Uri uri);
    }

    public class CursorIndexOutOfBoundsException : Java.Lang.IndexOutOfBoundsException
    {
        public CursorIndexOutOfBoundsException(string message) : base(message) { }
    }

    /// <summary>android.database.MatrixCursor: rows in memory.</summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows = new List<object[]>();
        public MatrixCursor(string[] columnNames) { columns = columnNames; }
        public MatrixCursor(string[] columnNames, int initialCapacity) : this(columnNames) { }
        public void AddRow(Java.Lang.Object[] columnValues) => rows.Add(columnValues.Cast<object>().ToArray());
        public void AddRow(object[] columnValues) => rows.Add(columnValues);
        public void AddRow(IEnumerable<object> columnValues) => rows.Add(columnValues.ToArray());
        public RowBuilder NewRow() { var r = new object[columns.Length]; rows.Add(r); return new RowBuilder(this, r); }
        public int Count => rows.Count;
        public int Position { get; private set; } = -1;
        public int ColumnCount => columns.Length;
        public bool IsClosed { get; private set; }
        public bool IsAfterLast => Position >= rows.Count;
        public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle();
        public string[] GetColumnNames() => columns;
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public int GetColumnIndexOrThrow(string columnName)
        {
            var i = GetColumnIndex(columnName);
            if (i < 0) throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
            return i;
        }
        public string GetColumnName(int columnIndex) => columns[columnIndex];
        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, rows.Count));
            return Position >= 0 && Position < rows.Count;
        }
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        public bool MoveToLast() => MoveToPosition(rows.Count - 1);
        public bool Move(int offset) => MoveToPosition(Position + offset);
        private object Cell(int column)
        {
            if (Position < 0 || Position >= rows.Count) throw new CursorIndexOutOfBoundsException("Index " + Position + " requested, with a size of " + rows.Count);
            var v = rows[Position][column];
            return v is Java.Lang.String s ? s.ToString() : v is Java.Lang.Integer i ? i.IntValue() : v is Java.Lang.Long l ? l.LongValue() : v;
        }
        public string GetString(int columnIndex) => Cell(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Cell(columnIndex) is object v ? Convert.ToInt32(v) : 0;
        public long GetLong(int columnIndex) => Cell(columnIndex) is object v ? Convert.ToInt64(v) : 0;
        public double GetDouble(int columnIndex) => Cell(columnIndex) is object v ? Convert.ToDouble(v) : 0;
        public float GetFloat(int columnIndex) => (float)GetDouble(columnIndex);
        public short GetShort(int columnIndex) => (short)GetInt(columnIndex);
        public byte[] GetBlob(int columnIndex) => Cell(columnIndex) as byte[];
        public bool IsNull(int columnIndex) => Cell(columnIndex) == null;
        public FieldType GetType(int columnIndex) => Cell(columnIndex) switch
        {
            null => FieldType.Null,
            int or long or short or bool => FieldType.Integer,
            double or float => FieldType.Float,
            byte[] => FieldType.Blob,
            _ => FieldType.String,
        };
        public void Close() => IsClosed = true;
        public void RegisterContentObserver(ContentObserver observer) { }
        public void UnregisterContentObserver(ContentObserver observer) { }
        public void SetNotificationUri(ContentResolver cr, Android.Net.Uri uri) { }

        public sealed class RowBuilder : Java.Lang.Object
        {
            private readonly MatrixCursor cursor;
            private readonly object[] row;
            private int index;
            internal RowBuilder(MatrixCursor cursor, object[] row) { this.cursor = cursor; this.row = row; }
            public RowBuilder Add(Java.Lang.Object columnValue) { row[index++] = columnValue; return this; }
            public RowBuilder Add(string columnName, Java.Lang.Object value) { var i = cursor.GetColumnIndex(columnName); if (i >= 0) row[i] = value; return this; }
        }
    }

    public abstract class ContentObserver : Java.Lang.Object
    {
        protected ContentObserver(Android.OS.Handler handler) { }
        protected ContentObserver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual bool DeliverSelfNotifications() => false;
        public virtual void OnChange(bool selfChange) { }
        public virtual void OnChange(bool selfChange, Android.Net.Uri uri) => OnChange(selfChange);
        public void DispatchChange(bool selfChange, Android.Net.Uri uri) => OnChange(selfChange, uri);
    }

    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException(string message) : base(message) { }
    }
}

namespace Android.Database.Sqlite
{
    public class SQLiteException : Android.Database.SQLException
    {
        public SQLiteException(string message) : base(message) { }
    }

    public class SQLiteFullException : SQLiteException
    {
        public SQLiteFullException(string message) : base(message) { }
    }

    public class SQLiteDiskIOException : SQLiteException
    {
        public SQLiteDiskIOException(string message) : base(message) { }
    }

    public class SQLiteConstraintException : SQLiteException
    {
        public SQLiteConstraintException(string message) : base(message) { }
    }

    public class SQLiteDatabaseCorruptException : SQLiteException
    {
        public SQLiteDatabaseCorruptException(string message) : base(message) { }
    }

    public sealed class SQLiteDatabase : Java.Lang.Object
    {
        public static bool DeleteDatabase(Java.IO.File file)
        {
            var deleted = file.Delete();
            foreach (var suffix in new[] { "-journal", "-shm", "-wal" })
                deleted |= new Java.IO.File(file.Path + suffix).Delete();
            return deleted;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ActionChannelNotificationSettings = "android.settings.CHANNEL_NOTIFICATION_SETTINGS";
        public const string ActionInternalStorageSettings = "android.settings.INTERNAL_STORAGE_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionIgnoreBackgroundDataRestrictionsSettings = "android.settings.IGNORE_BACKGROUND_DATA_RESTRICTIONS_SETTINGS";
        public const string ActionManageAllFilesAccessPermission = "android.settings.MANAGE_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
        public const string ActionWirelessSettings = "android.settings.WIRELESS_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
        public const string ExtraChannelId = "android.provider.extra.CHANNEL_ID";

        public static class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";
            public const string AirplaneModeOn = "airplane_mode_on";
            public static int GetInt(ContentResolver cr, string name, int def) => def;
            public static float GetFloat(ContentResolver cr, string name, float def) => def;
        }

        public static class System
        {
            public static string GetString(ContentResolver resolver, string name) => null;
            public static int GetInt(ContentResolver cr, string name, int def) => def;
            public static Android.Net.Uri DefaultNotificationUri => Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "0123456789abcdef" : null;
        }
    }

    public static class ContactsContract
    {
        public const string Authority = "com.android.contacts";
        public static readonly Android.Net.Uri AuthorityUri = Android.Net.Uri.Parse("content://" + Authority);

        public static class Contacts
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/contacts");
            public const string ContentItemType = "vnd.android.cursor.item/contact";
            public const string ContentType = "vnd.android.cursor.dir/contact";
            public static System.IO.Stream OpenContactPhotoInputStream(ContentResolver cr, Android.Net.Uri contactUri) => null;
            public static System.IO.Stream OpenContactPhotoInputStream(ContentResolver cr, Android.Net.Uri contactUri, bool preferHighres) => null;
        }

        public static class Data
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data");
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
                public const string Number = "data1";
                public const string ContentItemType = "vnd.android.cursor.item/phone_v2";
            }

            public static class Email
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
                public const string ContentType = "vnd.android.cursor.dir/email_v2";
                public const string ContentItemType = "vnd.android.cursor.item/email_v2";
                public const string Address = "data1";
            }
        }

        public static class Intents
        {
            public static class Insert
            {
                public const string Name = "name";
                public const string Phone = "phone";
                public const string Email = "email";
            }
        }
    }

    public static class MediaStore
    {
        public const string VolumeExternal = "external";
        public const string VolumeExternalPrimary = "external_primary";

        public interface IMediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
            public const string Size = "_size";
            public const string RelativePath = "relative_path";
            public const string Data = "_data";
        }

        public static class Files
        {
            public static Android.Net.Uri GetContentUri(string volumeName) => Android.Net.Uri.Parse("content://media/" + volumeName + "/file");
        }

        public static class Downloads
        {
            public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/downloads");
        }
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }

    public static class DocumentsContract
    {
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri) => uri?.Scheme == "content";
        public static string GetDocumentId(Android.Net.Uri documentUri) => documentUri.LastPathSegment;
        public const string ExtraInitialUri = "android.provider.extra.INITIAL_URI";
        public static bool DeleteDocument(ContentResolver content, Android.Net.Uri documentUri) => content.Delete(documentUri, null, null) > 0;
    }
}

namespace Android.Telephony
{
    public enum SimState { Unknown = 0, Absent = 1, PinRequired = 2, PukRequired = 3, NetworkLocked = 4, Ready = 5, NotReady = 6, PermDisabled = 7, CardIoError = 8, CardRestricted = 9 }

    public enum PhoneType { None = 0, Gsm = 1, Cdma = 2, Sip = 3 }

    /// <summary>android.telephony.TelephonyManager: a device with no SIM.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public SimState SimState => SimState.Absent;
        public string SimOperator => "";
        public string SimOperatorName => "";
        public string SimCountryIso => "";
        public string SimSerialNumber => null;
        public string NetworkOperator => "";
        public string NetworkOperatorName => "";
        public string NetworkCountryIso => "";
        public string Line1Number => null;
        public string DeviceId => null;
        public string SubscriberId => null;
        public string Imei => null;
        public PhoneType PhoneType => PhoneType.None;
        public bool IsNetworkRoaming => false;
        public bool IsDataEnabled => false;
        public bool DataEnabled => IsDataEnabled;
        public bool HasIccCard => false;
        public int SimCarrierId => -1;
        public SimState GetSimState(int slotIndex) => SimState;
    }

    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new SmsManager();
    }
}

namespace Android.Media
{
    public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }

    public enum AudioUsageKind { Unknown = 0, Media = 1, Notification = 5, NotificationRingtone = 6 }

    public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }

    public class AudioAttributes : Java.Lang.Object
    {
        public AudioUsageKind Usage { get; private set; }
        public AudioContentType ContentType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly AudioAttributes value = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) { value.Usage = usage; return this; }
            public Builder SetContentType(AudioContentType contentType) { value.ContentType = contentType; return this; }
            public Builder SetLegacyStreamType(Stream streamType) => this;
            public AudioAttributes Build() => value;
        }
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : "ringtone"));
        public static Ringtone GetRingtone(Context context, Android.Net.Uri ringtoneUri) => new Ringtone(ringtoneUri);
    }

    public class Ringtone : Java.Lang.Object
    {
        private readonly Android.Net.Uri uri;
        internal Ringtone(Android.Net.Uri uri) { this.uri = uri; }
        public string GetTitle(Context context) => uri?.LastPathSegment;
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>android.media.MediaScannerConnection: files are on the file system already; the callback is told at once.</summary>
    public class MediaScannerConnection : Java.Lang.Object
    {
        public interface IOnScanCompletedListener : IJavaObject
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var p in paths)
                callback?.OnScanCompleted(p, Android.Net.Uri.FromFile(new Java.IO.File(p)));
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        public StatusBarNotification(string tag, int id, Android.App.Notification notification) { Tag = tag; Id = id; Notification = notification; }
        public string Tag { get; }
        public int Id { get; }
        public Android.App.Notification Notification { get; }
        public string PackageName => Android.App.Application.Context.PackageName;
        public string GroupKey => Notification?.Group;
        public long PostTime { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public bool IsGroup => Notification?.Group != null;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string WriteContacts = "android.permission.WRITE_CONTACTS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ReadPhoneNumbers = "android.permission.READ_PHONE_NUMBERS";
            public const string ReadSms = "android.permission.READ_SMS";
            public const string ReceiveSms = "android.permission.RECEIVE_SMS";
            public const string ReceiveWapPush = "android.permission.RECEIVE_WAP_PUSH";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ManageExternalStorage = "android.permission.MANAGE_EXTERNAL_STORAGE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED";
            public const string RequestIgnoreBatteryOptimizations = "android.permission.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
            public const string GetAccounts = "android.permission.GET_ACCOUNTS";
        }
    }

    /// <summary>android.R: the system resource ids the program names.</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int StateChecked = 16842912;
            public const int StatePressed = 16842919;
            public const int StateEnabled = 16842910;
            public const int StateFocused = 16842908;
            public const int StateSelected = 16842913;
            public const int SelectableItemBackground = 16843534;
            public const int SelectableItemBackgroundBorderless = 16843868;
            public const int ColorPrimary = 16843827;
            public const int ColorPrimaryDark = 16843828;
            public const int ColorAccent = 16843829;
            public const int ColorControlNormal = 16843817;
            public const int ColorControlActivated = 16843818;
            public const int TextColorPrimary = 16842806;
            public const int TextColorSecondary = 16842808;
            public const int ActionBarSize = 16843499;
        }

        public static class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Message = 16908299;
        }

        public static class Drawable
        {
            public const int IcDialogAlert = 17301543;
            public const int IcDialogInfo = 17301659;
            public const int StatNotifySync = 17301606;
        }

        public static class String
        {
            public const int Ok = 17039370;
            public const int Cancel = 17039360;
        }

        public static class Style
        {
            public const int ThemeTranslucentNoTitleBar = 16973840;
            public const int ThemeDeviceDefaultLightDialogAlert = 16974545;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.Icu.Util
{
    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    public sealed class ULocale : Java.Lang.Object
    {
        private ULocale(string name) { Name = name; }
        public string Name { get; }
        public static ULocale Japan { get; } = new ULocale("ja_JP");
        public static ULocale English { get; } = new ULocale("en");
    }

    /// <summary>android.icu.util.Calendar over a local DateTime (the machine's time zone).</summary>
    public class Calendar : Java.Lang.Object
    {
        private DateTime value = DateTime.Now;
        public static Calendar GetInstance() => new Calendar();
        public static Calendar GetInstance(ULocale locale) => new Calendar();
        public void Set(CalendarField field, int v)
        {
            var d = value;
            value = field switch
            {
                CalendarField.Year => d.AddYears(v - d.Year),
                CalendarField.Month => d.AddMonths(v - (d.Month - 1)),
                CalendarField.DayOfMonth => d.AddDays(v - d.Day),
                CalendarField.HourOfDay => d.AddHours(v - d.Hour),
                CalendarField.Minute => d.AddMinutes(v - d.Minute),
                CalendarField.Second => d.AddSeconds(v - d.Second),
                _ => d.AddMilliseconds(v - d.Millisecond),
            };
        }
        public int Get(CalendarField field) => field switch
        {
            CalendarField.Year => value.Year,
            CalendarField.Month => value.Month - 1,
            CalendarField.DayOfMonth => value.Day,
            CalendarField.HourOfDay => value.Hour,
            CalendarField.Minute => value.Minute,
            CalendarField.Second => value.Second,
            _ => value.Millisecond,
        };
        public void Add(CalendarField field, int amount)
        {
            value = field switch
            {
                CalendarField.Year => value.AddYears(amount),
                CalendarField.Month => value.AddMonths(amount),
                CalendarField.DayOfMonth => value.AddDays(amount),
                CalendarField.HourOfDay => value.AddHours(amount),
                CalendarField.Minute => value.AddMinutes(amount),
                CalendarField.Second => value.AddSeconds(amount),
                _ => value.AddMilliseconds(amount),
            };
        }
        public long TimeInMillis { get => new DateTimeOffset(value).ToUnixTimeMilliseconds(); set => this.value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime; }
        public DateTime Time => value;
    }
}

namespace Android.Icu.Text
{
    /// <summary>android.icu.text.Normalizer2 over .NET normalization.</summary>
    public abstract class Normalizer2 : Java.Lang.Object
    {
        public static Normalizer2 NFCInstance { get; } = new Form(System.Text.NormalizationForm.FormC);
        public static Normalizer2 NFDInstance { get; } = new Form(System.Text.NormalizationForm.FormD);
        public static Normalizer2 NFKCInstance { get; } = new Form(System.Text.NormalizationForm.FormKC);
        public static Normalizer2 NFKDInstance { get; } = new Form(System.Text.NormalizationForm.FormKD);
        public abstract string Normalize(string src);
        public abstract bool IsNormalized(string s);

        private sealed class Form : Normalizer2
        {
            private readonly System.Text.NormalizationForm form;
            public Form(System.Text.NormalizationForm form) { this.form = form; }
            public override string Normalize(string src) => src.Normalize(form);
            public override bool IsNormalized(string s) => s.IsNormalized(form);
        }
    }
}

namespace Android.Security
{
    public static class NetworkSecurityPolicy
    {
    }
}
