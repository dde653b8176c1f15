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
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new Uri(baseUri.text.TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));
        public string Scheme => uri?.Scheme ?? (text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null);
        // As android.net.Uri: the authority as written (System.Uri lowercases the host).
        public string Authority => uri == null || uri.Authority == "" ? null : System.Uri.UnescapeDataString(text.Substring(text.IndexOf("//") + 2).Split('/', '?', '#')[0]);
        public string Path => uri == null ? null : System.Uri.UnescapeDataString(uri.AbsolutePath);
        public string EncodedQuery => uri == null || uri.Query == "" ? null : uri.Query.Substring(1);
        public string LastPathSegment => PathSegments.LastOrDefault();
        public IList<string> PathSegments => (uri?.AbsolutePath ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(System.Uri.UnescapeDataString).ToList();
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
            public Builder Scheme(string scheme) { this.scheme = scheme; return this; }
            public Builder Authority(string authority) { this.authority = authority; return this; }
            public Builder Path(string path) { this.path = string.Join("/", (path ?? "").Split('/').Select(System.Uri.EscapeDataString)); return this; }
            public Builder EncodedPath(string path) { this.path = path; return this; }
            public Builder AppendPath(string segment) { path = path.TrimEnd('/') + "/" + System.Uri.EscapeDataString(segment); return this; }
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

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Dummy = 8 }

    public enum NetCapability { Internet = 12 }

    public enum TransportType { Cellular = 0 }

    public enum NetworkInfoState { Connected = 1, Disconnected = 4 }

    /// <summary>The machine's network, read from its interfaces.</summary>
    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected, ConnectivityType? type = null) { IsConnected = connected; Type = type ?? MainType; }
        public bool IsConnected { get; }
        /// <summary>The device's network is Wi-Fi, or mobile data when $DRARINIX_NETWORK says "mobile".</summary>
        private static ConnectivityType MainType => string.Equals(System.Environment.GetEnvironmentVariable("DRARINIX_NETWORK"), "mobile", StringComparison.OrdinalIgnoreCase)
            ? ConnectivityType.Mobile : ConnectivityType.Wifi;
        public ConnectivityType Type { get; }
        public string TypeName => Type == ConnectivityType.Mobile ? "MOBILE" : "WIFI";
        public NetworkInfoState GetState() => IsConnected ? NetworkInfoState.Connected : NetworkInfoState.Disconnected;
        public override string ToString() => "[type: " + TypeName + ", state: " + GetState() + "]";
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
    }

    public class NetworkRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder AddCapability(NetCapability capability) => this;
            public Builder AddTransportType(TransportType transportType) => this;
            public NetworkRequest Build() => new NetworkRequest();
        }
    }

    /// <summary>android.net.ConnectivityManager: the machine's network is the active one (Wi-Fi, or mobile data as $DRARINIX_NETWORK says); the mobile network is there while
    /// the SIM has mobile data on.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        private static bool Up => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
        private static readonly Network main = new Network(100);
        public NetworkInfo ActiveNetworkInfo => Up ? new NetworkInfo(true) : null;
        public Network BoundNetworkForProcess { get; private set; }
        public bool IsActiveNetworkMetered => false;
        private static readonly Network mobile = new Network(101);
        private static bool MobileData => ((Android.Telephony.TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService)).IsDataEnabled;
        public Network[] GetAllNetworks() => (Up ? new[] { main } : new Network[0]).Concat(MobileData ? new[] { mobile } : new Network[0]).ToArray();
        public NetworkInfo GetNetworkInfo(Network network) => network == null ? null : network.Equals(mobile) ? new NetworkInfo(MobileData, ConnectivityType.Mobile) : new NetworkInfo(Up);
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
        public bool BindProcessToNetwork(Network network) { BoundNetworkForProcess = network; return true; }
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) { if (Up) networkCallback.OnAvailable(main); else networkCallback.OnUnavailable(); }
        public void UnregisterNetworkCallback(NetworkCallback networkCallback) { }
        public RestrictBackgroundStatus RestrictBackgroundStatus => RestrictBackgroundStatus.Disabled;

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
            public virtual void OnLosing(Network network, int maxMsToLive) { }
            public virtual void OnUnavailable() { }
        }
    }

    public enum RestrictBackgroundStatus { Disabled = 1, Enabled = 3 }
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
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;
        public float ScaledDensity { get; set; } = 1f;
        public int WidthPixels { get; set; } = 360;
        public int HeightPixels { get; set; } = 640;
        public float Xdpi { get; set; } = 160;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4 }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }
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
}

namespace Android.Database
{
    public interface ICursor : IJavaObject, IDisposable
    {
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        bool MoveToFirst();
        bool MoveToNext();
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        bool IsNull(int columnIndex);
        void Close();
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
        public RowBuilder NewRow() { var r = new object[columns.Length]; rows.Add(r); return new RowBuilder(this, r); }
        public int Position { get; private set; } = -1;
        public bool IsClosed { get; private set; }
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public int GetColumnIndexOrThrow(string columnName)
        {
            var i = GetColumnIndex(columnName);
            if (i < 0) throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
            return i;
        }
        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, rows.Count));
            return Position >= 0 && Position < rows.Count;
        }
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        private object Cell(int column)
        {
            if (Position < 0 || Position >= rows.Count) throw new CursorIndexOutOfBoundsException("Index " + Position + " requested, with a size of " + rows.Count);
            var v = rows[Position][column];
            return v is Java.Lang.String s ? s.ToString() : v is Java.Lang.Integer i ? i.IntValue() : v is Java.Lang.Long l ? l.LongValue() : v;
        }
        public string GetString(int columnIndex) => Cell(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Cell(columnIndex) is object v ? Convert.ToInt32(v) : 0;
        public bool IsNull(int columnIndex) => Cell(columnIndex) == null;
        public void Close() => IsClosed = true;

        public sealed class RowBuilder : Java.Lang.Object
        {
            private readonly MatrixCursor cursor;
            private readonly object[] row;
            private int index;
            internal RowBuilder(MatrixCursor cursor, object[] row) { this.cursor = cursor; this.row = row; }
            public RowBuilder Add(Java.Lang.Object columnValue) { row[index++] = columnValue; return this; }
        }
    }

    public abstract class ContentObserver : Java.Lang.Object
    {
        protected ContentObserver(Android.OS.Handler handler) { }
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

    public class SQLiteConstraintException : SQLiteException
    {
        public SQLiteConstraintException(string message) : base(message) { }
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
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ActionChannelNotificationSettings = "android.settings.CHANNEL_NOTIFICATION_SETTINGS";
        public const string ActionInternalStorageSettings = "android.settings.INTERNAL_STORAGE_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        public const string ActionIgnoreBackgroundDataRestrictionsSettings = "android.settings.IGNORE_BACKGROUND_DATA_RESTRICTIONS_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
        public const string ExtraChannelId = "android.provider.extra.CHANNEL_ID";

        public static class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";
            public static int GetInt(ContentResolver cr, string name, int def) => def;
            public static float GetFloat(ContentResolver cr, string name, float def) => def;
        }
    }

    public static class ContactsContract
    {
        public static class Contacts
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/contacts");
            public const string ContentItemType = "vnd.android.cursor.item/contact";
            public static System.IO.Stream OpenContactPhotoInputStream(ContentResolver cr, Android.Net.Uri contactUri, bool preferHighres) => null;
        }

        public static class Data
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data");
        }

        public static class CommonDataKinds
        {
            public static class StructuredName
            {
                public const string ContentItemType = "vnd.android.cursor.item/name";
            }

            public static class Phone
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
                public const string Number = "data1";
            }

            public static class Email
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/emails");
                public const string ContentType = "vnd.android.cursor.dir/email_v2";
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

        public interface IMediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string MimeType = "mime_type";
        }

        public static class Files
        {
            public static Android.Net.Uri GetContentUri(string volumeName) => Android.Net.Uri.Parse("content://media/" + volumeName + "/file");
        }
    }

    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
        public const string Size = "_size";
    }

    public static class DocumentsContract
    {
        public const string ExtraInitialUri = "android.provider.extra.INITIAL_URI";
        public static bool DeleteDocument(ContentResolver content, Android.Net.Uri documentUri) => content.Delete(documentUri, null, null) > 0;
    }
}

namespace Android.Telephony
{
    public enum SimState { Absent = 1, PinRequired = 2, PukRequired = 3, NetworkLocked = 4, Ready = 5 }

    /// <summary>android.telephony.TelephonyManager: the phone's SIM, as DRARINIX_SIM says ("line number,subscriber id";
    /// unset: no SIM). With a SIM, mobile data is on.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        private static string[] Sim => System.Environment.GetEnvironmentVariable("DRARINIX_SIM") is string s && s.Contains(',') ? s.Split(',').Select(x => x.Trim()).ToArray() : null;
        public SimState SimState => Sim == null ? SimState.Absent : SimState.Ready;
        public string SimCountryIso => "";
        public string Line1Number => Sim?[0];
        public string DeviceId => null;
        public string SubscriberId => Sim?[1];
        public bool IsDataEnabled => Sim != null;
        public bool DataEnabled => IsDataEnabled;
    }
}

namespace Android.Media
{
    public enum Stream { Notification = 5 }

    public class AudioAttributes : Java.Lang.Object
    {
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
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ReadSms = "android.permission.READ_SMS";
            public const string ReceiveSms = "android.permission.RECEIVE_SMS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>android.R: the system resource ids the program names.</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int StateChecked = 16842912;
            public const int SelectableItemBackground = 16843534;
            public const int SelectableItemBackgroundBorderless = 16843868;
            public const int ColorPrimaryDark = 16843828;
            public const int ColorAccent = 16843829;
            public const int ColorControlNormal = 16843817;
            public const int ColorControlActivated = 16843818;
        }
    }
}

namespace Android.Icu.Util
{
    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13 }

    public sealed class ULocale : Java.Lang.Object
    {
        private ULocale(string name) { Name = name; }
        public string Name { get; }
        public static ULocale Japan { get; } = new ULocale("ja_JP");
    }

    /// <summary>android.icu.util.Calendar over a local DateTime (the machine's time zone).</summary>
    public class Calendar : Java.Lang.Object
    {
        private DateTime value = DateTime.Now;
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
    }
}

namespace Android.Security
{
    public static class NetworkSecurityPolicy
    {
    }
}
