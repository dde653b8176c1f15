using System;
using System.IO;
using System.Reflection;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using Unity;
using Xunit;

// HOME and XDG_DATA_HOME are process-wide: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRARINIX.Tests
{
    /// <summary>
    /// Per test class: a fresh HOME (Realm files), XDG_DATA_HOME (key store, local storage) and DRARINIX_DATA (Android data),
    /// set before the core reads them, and the container registered as the application does.
    /// </summary>
    public sealed class CoreEnvironment : IDisposable
    {
        public string Home { get; }

        public CoreEnvironment()
        {
            Home = Path.Combine(Path.GetTempPath(), "drarinix-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, ".local", "share"));
            // SpecialFolder.Personal is $HOME/Documents here, and "" (the working directory) when it is missing.
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, ".local", "share"));
            // The Android side's data folder (shared preferences, files).
            Environment.SetEnvironmentVariable("DRARINIX_DATA", Path.Combine(Home, "android"));
            // What a new process would not have: the accounts cached from the last store, the first-launch flag read.
            typeof(LocalDataService).Assembly.GetType("BelriVo.Core.Data.AccountCache")
                .GetMethod("ClearCache", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(BelriVo.Core.DataStore.LocalSettings).GetProperty(nameof(BelriVo.Core.DataStore.LocalSettings.IsFirstLaunch)).SetValue(null, null);
            lock (typeof(CoreEnvironment))
            {
                var manager = DependencyManager.Instance;
                if (manager.IsInitialized()) return;
                manager.Initialize();
                manager.InjectCommonDependencies();
                // The platform services the Android side registers (003/008).
                manager.Container.RegisterSingletonInstance<ILogger>(new NullLogger());
                manager.Container.RegisterSingletonInstance<IEncryptionKeyProviderUtil>(new PlatformKeyStoreUtil());
                manager.Container.RegisterSingletonInstance<IStringUtil>(new PlatformStringUtil());
            }
        }

        /// <summary>The service as AccountManager and LocalDataStore build it.</summary>
        public static LocalDataService NewLocalDataService()
        {
            var proxy = (IHtmlUtilityProxy)typeof(LocalDataService).Assembly
                .GetType("BelriVo.Core.Datastore.HtmlUtilityProxy")
                .GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            return new LocalDataService(EncryptionKeyProvider.Instance, proxy);
        }

        public void Dispose()
        {
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }

        private sealed class PlatformKeyStoreUtil : IEncryptionKeyProviderUtil
        {
            public bool NeedRecoverAccount(Exception e) => false;
            public bool NeedRetryLoadEncryptionKey() => false;
            public void SetNeedRetryLoadEncryptionKey() { }
        }

        private sealed class PlatformStringUtil : AbstractStringUtil
        {
            public override string NormalizeAsFormC(string text) => text?.Normalize(System.Text.NormalizationForm.FormC);
        }
    }
}
