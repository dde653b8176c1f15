// Stand-in for Xamarin.Essentials: not the real library (whose netstandard build, the one served for net10.0,
// throws for every platform feature). SecureStorage keeps its values in the app's "SecureStorage" file (JSON, not
// encrypted) in the local application data folder; Connectivity answers from this machine's network interfaces;
// AppInfo from the installed package (the Android stand-in). Platform is in stubs/Mono.Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SecureStorage");

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                if (!values.Remove(key))
                    return false;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
    }

    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public static class Connectivity
    {
        /// <summary>The kinds of the network interfaces that are up (the loopback left out), and the mobile network
        /// while the phone's SIM has mobile data on.</summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi : ConnectionProfile.Ethernet)
                .Concat(((Android.Telephony.TelephonyManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.TelephonyService)).IsDataEnabled
                    ? new[] { ConnectionProfile.Cellular } : new ConnectionProfile[0])
                .Distinct().ToList();
    }

    public static class AppInfo
    {
        private static Android.Content.PM.PackageInfo Package =>
            Android.App.Application.Context.PackageManager.GetPackageInfo(PackageName, Android.Content.PM.PackageInfoFlags.MetaData);

        public static string PackageName => Android.App.Application.Context.PackageName;

        public static string VersionString => Package.VersionName;

        public static string BuildString => Package.LongVersionCode.ToString();
    }
}
