// Stand-in for Android (Mono.Android): not the real Mono.Android. android.os: bundles, handlers on
// the thread pool, the build information of an Android 10 device, storage paths under the data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21, N = 24, NMr1 = 25, O = 26, P = 28, Q = 29
    }

    public static class Build
    {
        public static string Model => "DRARINIX-HOST";
        public static string Brand => "generic";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Sdk => ((int)SdkInt).ToString();
            public static string Release => "10";
        }
    }

    public interface IParcelable : IJavaObject
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator : IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [Flags]
    public enum ParcelableWriteFlags { }

    /// <summary>android.os.Parcel: values written in order and read back in the same order.</summary>
    public sealed class Parcel : Java.Lang.Object
    {
        private readonly List<object> values = new List<object>();
        private int position;
        internal void WriteValue(object v) => values.Add(v);
        private T Next<T>() => position < values.Count ? (T)values[position++] : default;
        public void WriteString(string val) => values.Add(val);
        public void WriteStringArray(string[] val) => values.Add(val);
        public void WriteBundle(Bundle val) => values.Add(val);
        public string ReadString() => Next<string>();
        public string[] CreateStringArray() => Next<string[]>();
    }

    public class BaseBundle : Java.Lang.Object
    {
        protected readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public void Remove(string key) => Map.Remove(key);
        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var v) ? Wrap(v) : null;
        internal void Put(string key, object value) => Map[key] = value;
        internal object Raw(string key) => Map.TryGetValue(key, out var v) ? v : null;
        internal static Java.Lang.Object Wrap(object v) => v switch
        {
            null => null,
            Java.Lang.Object o => o,
            string s => new Java.Lang.String(s),
            int i => new Java.Lang.Integer(i),
            long l => new Java.Lang.Long(l),
            bool b => new Java.Lang.Boolean(b),
            _ => new Boxed(v),
        };
        private T Value<T>(string key, T defaultValue) => Map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public string GetString(string key) => Value<string>(key, null);
        public int GetInt(string key) => Value(key, 0);
        public int GetInt(string key, int defaultValue) => Value(key, defaultValue);
        public long GetLong(string key, long defaultValue) => Value(key, defaultValue);
        public bool GetBoolean(string key) => Value(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Value(key, defaultValue);
        public double GetDouble(string key, double defaultValue) => Value(key, defaultValue);
        public string[] GetStringArray(string key) => Value<string[]>(key, null);
        public void PutString(string key, string value) => Map[key] = value;
        public void PutInt(string key, int value) => Map[key] = value;
        public void PutLong(string key, long value) => Map[key] = value;
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutDouble(string key, double value) => Map[key] = value;

        private sealed class Boxed : Java.Lang.Object
        {
            private readonly object value;
            public Boxed(object value) { this.value = value; }
            public override string ToString() => value.ToString();
        }
    }

    /// <summary>android.os.Bundle: a map of keys to values.</summary>
    public sealed class Bundle : BaseBundle, IParcelable
    {
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
        public void PutAll(Bundle bundle) { foreach (var kv in bundle.Map) Map[kv.Key] = kv.Value; }
        public void PutParcelable(string key, IParcelable value) => Map[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => Map[key] = value?.ToList();
        public IList<string> GetStringArrayList(string key) => Map.TryGetValue(key, out var v) ? v as IList<string> : null;
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteBundle(this);
        public override string ToString() => "Bundle[" + string.Join(", ", Map.Select(kv => kv.Key + "=" + kv.Value)) + "]";
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        public static int CallingPid => System.Environment.ProcessId;
        /// <summary>Binder calls come from this program's own process, under the app's user id.</summary>
        public static int CallingUid => Android.Content.PM.PackageManager.AppUid;
    }

    /// <summary>android.os.Looper: the main looper belongs to the thread that ran PrepareMainLooper (as Android's
    /// main thread does before it creates the Application); any other thread has a looper only once it ran Prepare. What is posted
    /// to the main looper runs on that thread, through its SynchronizationContext.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static System.Threading.Thread mainThread;
        [ThreadStatic] private static Looper mine;
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => System.Threading.Thread.CurrentThread == mainThread ? MainLooper : mine;
        internal static System.Threading.SynchronizationContext MainContext { get; private set; }
        public static void PrepareMainLooper()
        {
            mainThread = System.Threading.Thread.CurrentThread;
            MainContext = System.Threading.SynchronizationContext.Current;
        }
    }

    /// <summary>android.os.Handler: posted actions run, after the delay given, in order on the main thread for the main looper,
    /// else on the thread pool.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper looper) { Looper = looper; }
        public Looper Looper { get; } = Looper.MainLooper;
        public bool Post(Action action) => PostDelayed(action, 0);
        public bool PostDelayed(Action action, long delayMillis)
        {
            var main = Looper == Looper.MainLooper ? Looper.MainContext : null;
            if (main != null && delayMillis <= 0)
                main.Post(_ => action(), null);
            else
                System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ =>
                {
                    if (main != null) main.Post(__ => action(), null);
                    else action();
                });
            return true;
        }
    }

    public sealed class Message : Java.Lang.Object
    {
    }

    public class ResultReceiver : Java.Lang.Object, IParcelable
    {
        public ResultReceiver(Handler handler) { }
        public void Send([GeneratedEnum] Android.App.Result resultCode, Bundle resultData) => OnReceiveResult((int)resultCode, resultData);
        protected virtual void OnReceiveResult(int resultCode, Bundle resultData) { }
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
    }

    public static class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1 }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsPowerSaveMode => false;
        /// <summary>Whether the app is exempt from battery optimizations: yes, unless DRARINIX_BATTERY=optimized.</summary>
        public bool IsIgnoringBatteryOptimizations(string packageName) => System.Environment.GetEnvironmentVariable("DRARINIX_BATTERY")?.Trim() != "optimized";
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public sealed class WakeLock : Java.Lang.Object
        {
            private int count;
            internal WakeLock(string tag) { Tag = tag; }
            public string Tag { get; }
            public void Acquire() => Interlocked.Increment(ref count);
            public void Acquire(long timeout) => Acquire();
            public void SetReferenceCounted(bool value) { }
        }
    }

    /// <summary>android.os.Environment: the external storage is a folder under the data folder.</summary>
    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public const string MediaMountedReadOnly = "mounted_ro";
        public static string DirectoryDownloads => "Download";
        public static Java.IO.File ExternalStorageDirectory => Android.Content.Context.Dir("sdcard");
        public static string GetExternalStorageState(Java.IO.File path) => MediaMounted;
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Android.Content.Context.Dir("sdcard", type);
    }

    public static class Process
    {
        public static int MyTid() => System.Environment.CurrentManagedThreadId;
    }

    public static class Debug
    {
        public static long NativeHeapSize => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long NativeHeapAllocatedSize => GC.GetTotalMemory(false);
        public static long NativeHeapFreeSize => Math.Max(0, NativeHeapSize - NativeHeapAllocatedSize);
        public static IDictionary<string, string> RuntimeStats => new Dictionary<string, string>
        {
            ["art.gc.gc-count"] = GC.CollectionCount(0).ToString(),
            ["art.gc.bytes-allocated"] = GC.GetTotalAllocatedBytes().ToString(),
        };
        public static void GetMemoryInfo(MemoryInfo memoryInfo)
        {
            var p = System.Diagnostics.Process.GetCurrentProcess();
            memoryInfo.TotalPss = (int)(p.WorkingSet64 / 1024);
            memoryInfo.TotalPrivateDirty = (int)(p.PrivateMemorySize64 / 1024);
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public int TotalPss { get; set; }
            public int TotalPrivateDirty { get; set; }
            public IDictionary<string, string> MemoryStats => new Dictionary<string, string> { ["summary.total-pss"] = TotalPss.ToString() };
        }
    }

    public enum ParcelFileMode { ReadOnly = 0x10000000, WriteOnly = 0x20000000, ReadWrite = 0x30000000, Create = 0x08000000, Truncate = 0x04000000, Append = 0x02000000 }

    /// <summary>android.os.ParcelFileDescriptor over a file of the file system.</summary>
    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal string Path { get; }
        private ParcelFileDescriptor(string path) { Path = path; }
        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
        {
            if ((mode & ParcelFileMode.Create) != 0 && !file.Exists())
                System.IO.File.Create(file.Path).Dispose();
            if (!file.Exists())
                throw new Java.IO.FileNotFoundException(file.Path);
            return new ParcelFileDescriptor(file.Path);
        }
        public static ParcelFileMode ParseMode(string mode) => mode switch
        {
            "r" => ParcelFileMode.ReadOnly,
            "w" or "wt" => ParcelFileMode.WriteOnly | ParcelFileMode.Create | ParcelFileMode.Truncate,
            "wa" => ParcelFileMode.WriteOnly | ParcelFileMode.Create | ParcelFileMode.Append,
            "rw" => ParcelFileMode.ReadWrite | ParcelFileMode.Create,
            _ => ParcelFileMode.ReadWrite | ParcelFileMode.Create | ParcelFileMode.Truncate,
        };

        public class AutoCloseOutputStream : System.IO.FileStream
        {
            public AutoCloseOutputStream(ParcelFileDescriptor fd) : base(fd.Path, System.IO.FileMode.Create, System.IO.FileAccess.Write) { }
        }
    }

    public class StatFs : Java.Lang.Object
    {
        private readonly System.IO.DriveInfo drive;
        public StatFs(string path) { drive = new System.IO.DriveInfo(System.IO.Path.GetFullPath(path)); }
        public long AvailableBytes => drive.AvailableFreeSpace;
        public long TotalBytes => drive.TotalSize;
        public long BlockSizeLong => 4096;
        public long AvailableBlocksLong => AvailableBytes / BlockSizeLong;
        public long BlockCountLong => TotalBytes / BlockSizeLong;
    }
}

namespace Android.OS.Storage
{
    public class StorageVolume : Java.Lang.Object
    {
        internal StorageVolume(Java.IO.File directory, bool primary) { Directory = directory; IsPrimary = primary; }
        public Java.IO.File Directory { get; }
        public bool IsPrimary { get; }
        public bool IsRemovable => !IsPrimary;
        public string State => Android.OS.Environment.MediaMounted;
        public string Uuid => IsPrimary ? null : "0000-0000";
    }

    public class StorageManager : Java.Lang.Object
    {
        public static StorageManager FromContext(Android.Content.Context context) => (StorageManager)context.GetSystemService(Android.Content.Context.StorageService);
        public IList<StorageVolume> StorageVolumes => new List<StorageVolume> { PrimaryStorageVolume, Removable };
        /// <summary>The phone's SD card: the folder storage/0000-0000 in the data folder.</summary>
        internal static StorageVolume Removable => new StorageVolume(Android.Content.Context.Dir("storage", "0000-0000"), false);
        public StorageVolume PrimaryStorageVolume => new StorageVolume(Android.OS.Environment.ExternalStorageDirectory, true);
    }
}
