// Stand-in for Android (Mono.Android): not the real Mono.Android. android.content.pm (this program is
// the installed package, with the carrier's backup app when $DRARINIX_BACKUP_APP names it, and the phone's own apps that take its intents;
// permissions are granted unless a host denies them) and the manifest
// attributes the program's classes carry.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1, Signatures = 64, MetaData = 128, MatchAll = 0x20000
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128, ScreenLayout = 256, ScreenSize = 1024, SmallestScreenSize = 2048
    }

    public enum LaunchMode { SingleTop = 1, SingleTask = 2 }

    [Flags]
    public enum Protection { Signature = 2, SignatureOrSystem = 3, FlagPrivileged = 16 }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public int Uid { get; set; } = 10000;
        public string DataDir { get; set; }
        public string SourceDir { get; set; }
        public string ProcessName { get; set; }
    }

    public class ActivityInfo : PackageItemInfo
    {
    }

    public class ProviderInfo : PackageItemInfo
    {
        public string Authority { get; set; }
    }

    public class PermissionInfo : PackageItemInfo
    {
        public Protection ProtectionLevel { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public sealed class Signature : Java.Lang.Object
    {
        private readonly byte[] data;
        public Signature(byte[] signature) { data = (byte[])signature.Clone(); }
        public byte[] ToByteArray() => (byte[])data.Clone();
        public override bool Equals(object obj) => obj is Signature s && s.data.SequenceEqual(data);
        public override int GetHashCode() => data.Length == 0 ? 0 : data[0];
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
        public IList<Signature> Signatures { get; set; }
        public ActivityInfo[] Activities { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    /// <summary>android.content.pm.PackageManager: this program is the installed package (and the carrier's backup app).</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        // The runtime ("dangerous") permissions the program asks for: denied until the user allows them.
        private static readonly HashSet<string> runtime = new HashSet<string>
        {
            "android.permission.READ_CONTACTS", "android.permission.WRITE_CONTACTS", "android.permission.GET_ACCOUNTS",
            "android.permission.READ_PHONE_STATE", "android.permission.READ_PHONE_NUMBERS", "android.permission.CALL_PHONE",
            "android.permission.SEND_SMS", "android.permission.RECEIVE_SMS", "android.permission.READ_SMS",
            "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE",
        };
        private static readonly object gate = new object();
        /// <summary>The user's answers, kept as Android keeps them across starts: runtime-permissions.txt in the data folder,
        /// a line each: the permission and "granted", "denied" (asked again with a rationale) or "fixed" (denied twice: not asked again).</summary>
        private static string AnswersPath => System.IO.Path.Combine(Context.DataRoot, "runtime-permissions.txt");

        private static Dictionary<string, string> Answers() => System.IO.File.Exists(AnswersPath)
            ? System.IO.File.ReadAllLines(AnswersPath).Select(l => l.Split(' ')).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]) : new Dictionary<string, string>();

        internal static string Answer(string permission) { lock (gate) return Answers().TryGetValue(permission, out var a) ? a : null; }

        /// <summary>The system's permission dialog: the user allows what is asked, or denies it when DRARINIX_PERMISSIONS=deny;
        /// a permission denied twice is not asked again.</summary>
        internal static Permission Request(string permission)
        {
            lock (gate)
            {
                if (Instance.CheckPermission(permission, Own) == Permission.Granted)
                    return Permission.Granted;
                var answers = Answers();
                answers.TryGetValue(permission, out var before);
                var allow = System.Environment.GetEnvironmentVariable("DRARINIX_PERMISSIONS") != "deny";
                if (before != "fixed")
                    answers[permission] = allow ? "granted" : before == "denied" ? "fixed" : "denied";
                System.IO.File.WriteAllLines(AnswersPath, answers.Select(a => a.Key + " " + a.Value));
                return answers[permission] == "granted" ? Permission.Granted : Permission.Denied;
            }
        }

        /// <summary>The signing certificate the installed package reports.</summary>
        public static byte[] PackageSignature { get; set; } = System.Text.Encoding.ASCII.GetBytes("drarinix-host");
        /// <summary>The version the installed package reports.</summary>
        public static string VersionName { get; set; } = "1.0.0";

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        private static string Own => Android.App.Application.Context.PackageName;
        /// <summary>The carrier's backup app, installed when $DRARINIX_BACKUP_APP names its package (default: none);
        /// it is signed with the same certificate as this program.</summary>
        private static string BackupApp => System.Environment.GetEnvironmentVariable("DRARINIX_BACKUP_APP");
        private static bool Installed(string packageName) => packageName == Own || (!string.IsNullOrEmpty(packageName) && packageName == BackupApp);

        public Permission CheckPermission(string permName, string pkgName) => !runtime.Contains(permName) || Answer(permName) == "granted" ? Permission.Granted : Permission.Denied;

        /// <summary>The user id Android gives this program's package.</summary>
        internal const int AppUid = 10000;
        public string[] GetPackagesForUid(int uid) => uid == AppUid ? new[] { Own } : null;

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (!Installed(packageName))
                throw new NameNotFoundException(packageName);
            var activities = packageName != Own ? new ActivityInfo[0] : Android.App.AndroidHost.AppTypes.Where(t => typeof(Android.App.Activity).IsAssignableFrom(t) && t.GetCustomAttribute<Android.App.ActivityAttribute>() != null)
                .Select(t => new ActivityInfo { Name = t.GetCustomAttribute<Android.App.ActivityAttribute>().Name ?? t.FullName, PackageName = packageName }).ToArray();
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = VersionName,
                VersionCode = 1,
                LongVersionCode = 1,
                Signatures = new[] { new Signature(PackageSignature) },
                Activities = activities,
                ApplicationInfo = GetApplicationInfo(packageName, 0),
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (!Installed(packageName))
                throw new NameNotFoundException(packageName);
            return new ApplicationInfo { Name = packageName, PackageName = packageName, ProcessName = packageName, DataDir = Context.DataRoot, SourceDir = AppContext.BaseDirectory };
        }

        public PermissionInfo GetPermissionInfo(string name, PackageInfoFlags flags) =>
            new PermissionInfo { Name = name, PackageName = name.StartsWith("android.") ? "android" : Own, ProtectionLevel = Protection.Signature };

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var type = Android.App.AndroidHost.Resolve(intent, typeof(Android.App.Activity));
            var list = new List<ResolveInfo>();
            if (type != null)
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = type.FullName, PackageName = Own } });
            else if (intent.Action != null)
                foreach (var t in Android.App.AndroidHost.AppTypes.Where(t => typeof(Android.App.Activity).IsAssignableFrom(t)
                    && (t.GetCustomAttributes<Android.App.IntentFilterAttribute>().Any(f => Android.App.AndroidHost.Takes(f, intent))
                        // MainLauncher = true puts the MAIN/LAUNCHER filter in the manifest.
                        || intent.Action == Intent.ActionMain && t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true)))
                    list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = t.GetCustomAttribute<Android.App.ActivityAttribute>()?.Name ?? t.FullName, PackageName = Own } });
            // Else the phone's own apps, as StartActivity shows them (settings, dialer, browser, the contacts app's editor and contact view).
            if (list.Count == 0 && SystemScreens.ShownBy(intent) is string phoneApp)
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { Name = phoneApp, PackageName = phoneApp } });
            return list;
        }
        public ProviderInfo ResolveContentProvider(string name, PackageInfoFlags flags) =>
            ContentResolver.Instance.Provider(Android.Net.Uri.Parse("content://" + name)) == null ? null : new ProviderInfo { Authority = name, PackageName = Own };
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName != Own) return null;
            var main = Android.App.AndroidHost.AppTypes.FirstOrDefault(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            return main == null ? null : new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetComponent(new ComponentName(Android.App.Application.Context, main));
        }
        public Android.Graphics.Drawables.Drawable GetApplicationIcon(string packageName) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
        public Android.Graphics.Drawables.Drawable GetApplicationIcon(ApplicationInfo info) => GetApplicationIcon(info.PackageName);
        public string GetApplicationLabel(ApplicationInfo info) => info.Name == Own ? "DRARINIX" : info.Name;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool DirectBootAware { get; set; }
        public bool AutoRemoveFromRecents { get; set; }
        public bool ExcludeFromRecents { get; set; }
        public string TaskAffinity { get; set; }
        public string Process { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataMimeType { get; set; }
        public int Priority { get; set; }
    }

    public enum IntentFilterPriority { HighPriority = 1000 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public bool DirectBootAware { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public string Name { get; set; }
        public bool Exported { get; set; }
        public bool GrantUriPermissions { get; set; }
    }
}
