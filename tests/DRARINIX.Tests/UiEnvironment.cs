using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BelriVo.Core.Common.AnalyticsService;
using BelriVo.Core.Common.AnalyticsService.Interfaces;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.Settings;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Services;
using BelriVo.Core.UI.Utility;
using Prism.Unity;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>
    /// Per test class: the core environment (fresh HOME, XDG_DATA_HOME, DRARINIX_DATA, a new process's caches), and the Android services the UI resolves that no part here implements yet, as test doubles. The App itself is started per test with <see cref="StartApp"/>.
    /// </summary>
    public class UiEnvironment : IDisposable
    {
        /// <summary>True: the product, DRARINIX.App (007) with the product's registrations, as the shipped program starts.
        /// False: 004's App alone (see <see cref="CoreUiEnvironment"/>).</summary>
        public bool Product { get; }

        public CoreEnvironment Core { get; } = new CoreEnvironment();
        public ApplicationCloserDouble Closer { get; } = new ApplicationCloserDouble();
        public BatteryOptimizationsDouble Battery { get; } = new BatteryOptimizationsDouble();
        public EntryAlertDouble EntryAlerts { get; } = new EntryAlertDouble();
        public EditorAlertDouble EditorAlert { get; } = new EditorAlertDouble();
        public List<string> Alerts { get; } = new List<string>();
        public ProtocolTaskExecutorDouble ProtocolTasks { get; } = new ProtocolTaskExecutorDouble();
        /// <summary>The button the user presses on a two-button alert: OK (true) or Cancel.</summary>
        public bool AlertAnswer { get; set; } = true;

        /// <summary>The EULA asset as the platform's file loader would read it: version 3.</summary>
        public const int EulaVersion = 3;

        public UiEnvironment() : this(product: true) { }

        protected UiEnvironment(bool product)
        {
            Product = product;
            var container = DependencyManager.Instance.Container;
            container.RegisterSingletonInstance<IAnalyticsService>(new NullAnalyticsService());
            container.RegisterSingletonInstance<IApplicationCloser>(Closer);
            container.RegisterSingletonInstance<IFileLoader>(new AssetFileLoader());
            container.RegisterInstance<IIgnoringBatteryOptimizations>(Battery);
            // Android services the pages resolve that only need to answer (003/008 implement them on Android).
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Common.Utility.IApplicationInformationUtil>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Notification.IPlatformNotificationService>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Common.Notification.IFolderNotificationService>());
            container.RegisterInstance(AndroidServiceDouble.Create<ISystemUtil>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Connectivity.IConnectivityService>());
            container.RegisterInstance<BelriVo.Core.Protocol.IProtocolTaskExecutor>(ProtocolTasks);
            // A new process's protocol task manager (it takes the executor above when first used) and sync behavior,
            // then the product's own (its resolvers), last, as 008's AbstractDrarinixApplication registers them.
            DependencyManager.Instance.InjectCommonDependencies();
            if (product) RegisterProductDependencies(container);
            // No part registers the contacts cache yet (003's ContactsImplementation is the Android IContacts): reported.
            container.RegisterInstance(new BelriVo.Core.Common.Contacts.ContactsCache(new BelriVo.Core.Common.Contacts.NullContacts()));

            // What the platform's dialog renderer does for alerts: show them (recorded) and answer as the user would.
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(UiEnvironment), Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(UiEnvironment), Page.AlertSignalName, (page, args) =>
            {
                lock (Alerts) Alerts.Add(args.Message);
                args.SetResult(AlertAnswer);
            });
        }

        /// <summary>What 008's AbstractDrarinixApplication registers that the pages resolve: 007's own classes for real,
        /// the Android ones as doubles; then 007's DrarinixDependencies last, as it does.</summary>
        private void RegisterProductDependencies(IUnityContainer container)
        {
            container.RegisterSingletonInstance<global::DRARINIX.InAppBackup.IBackupRestoreEventSubject>(new global::DRARINIX.InAppBackup.BackupRestoreEventSubject());
            container.RegisterSingletonInstance<global::DRARINIX.InAppBackup.IBackupRestoreServiceSubject>(new global::DRARINIX.InAppBackup.BackupRestoreServiceSubject());
            container.RegisterSingletonInstance<global::DRARINIX.Backup.IBackupRequestSubject>(new global::DRARINIX.Backup.BackupRequestSubject());
            container.RegisterSingletonInstance<global::DRARINIX.InAppBackup.IInAppBackupRestoreStateManager>(new global::DRARINIX.InAppBackup.InAppBackupRestoreStateManager());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IBackupRestoreResultSubject>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.Notification.IIndividualNotificationService>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.Settings.IDrarinixIgnoringBatteryOptimizations>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Common.Utility.IDeviceInformationUtil>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Data.Models.IAccountRecoverer>());
            container.RegisterInstance(AndroidServiceDouble.Create<BelriVo.Core.Common.Contacts.IContactPicker>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.Provisioning.IMimapSettingService>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IExternalStorageManager>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IExternalStorageAction>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IBackupRestoreSplash>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IInAppBackupAction>());
            container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.InAppBackup.IInAppRestoreAction>());
            global::DRARINIX.Dependency.DrarinixDependencies.InjectDrarinixDependencies(DependencyManager.Instance);
        }

        /// <summary>As the launcher activity does: Forms.Init, a new DRARINIX.App with the Android initializer, LoadApplication.
        /// Call it on <see cref="OnMainThread"/>.</summary>
        public BelriVo.Core.UI.App StartApp()
        {
            var app = new TestActivity().Create(new TestAndroidInitializer(EntryAlerts, EditorAlert, Product), Product);
            _apps.Add(app);
            return app;
        }

        private readonly List<BelriVo.Core.UI.App> _apps = new List<BelriVo.Core.UI.App>();

        private readonly MainLooper _mainThread = new MainLooper();

        /// <summary>Runs a test's steps on the app's main thread, whose awaits come back to it, as on Android's UI thread.</summary>
        public Task OnMainThread(Func<Task> steps) => _mainThread.Run(steps);

        /// <summary>The platform marks pages it renders as enabled, which lets them send alerts.</summary>
        public static void Render(Page page) =>
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(page, true);

        public static Page CurrentPage(Application app) =>
            Prism.Common.PageUtilities.GetCurrentPage(app.MainPage);

        /// <summary>Waits for work the view models start without awaiting it.</summary>
        public static async Task Until(Func<bool> condition, int milliseconds = 5000)
        {
            for (var waited = 0; !condition() && waited < milliseconds; waited += 20)
                await Task.Delay(20);
            Assert.True(condition(), "timed out");
        }

        public virtual void Dispose()
        {
            // The pages the apps showed are disposed as when their activity ends, so none of their delayed work
            // (the composer's draft save) runs on into the next class's store.
            OnMainThread(() =>
            {
                foreach (var page in _apps.SelectMany(a => a.MainPage?.Navigation.NavigationStack ?? Enumerable.Empty<Page>()))
                    (page as IDisposable)?.Dispose();
                return Task.CompletedTask;
            }).Wait();
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(UiEnvironment), Page.AlertSignalName);
            // The core's own registrations back for the classes that test the core alone.
            DependencyManager.Instance.InjectCommonDependencies();
            Core.Dispose();
        }

        /// <summary>Android's main looper: one thread running what is posted to it in order, the thread whose Looper.MyLooper() is the main looper.</summary>
        internal sealed class MainLooper : System.Threading.SynchronizationContext
        {
            private readonly System.Collections.Concurrent.BlockingCollection<(System.Threading.SendOrPostCallback, object)> _queue =
                new System.Collections.Concurrent.BlockingCollection<(System.Threading.SendOrPostCallback, object)>();

            public MainLooper()
            {
                new System.Threading.Thread(() =>
                {
                    SetSynchronizationContext(this);
                    Android.OS.Looper.PrepareMainLooper();
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        try { callback(state); }
                        catch (Exception e) { Console.WriteLine("Uncaught on the main thread: " + e); }
                    }
                }) { IsBackground = true, Name = "main" }.Start();
            }

            public override void Post(System.Threading.SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override void Send(System.Threading.SendOrPostCallback d, object state)
            {
                if (Current == this) { d(state); return; }
                using var done = new System.Threading.ManualResetEventSlim();
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }

            public Task Run(Func<Task> steps)
            {
                var result = new TaskCompletionSource<bool>();
                Post(async _ =>
                {
                    try { await steps(); result.SetResult(true); }
                    catch (Exception e) { result.SetException(e); }
                }, null);
                return result.Task;
            }
        }

        private sealed class TestActivity : FormsAppCompatActivity
        {
            public BelriVo.Core.UI.App Create(IPlatformInitializer initializer, bool product)
            {
                Xamarin.Forms.Forms.Init(this, null);
                // The product's App (007), as 008's MainActivity.NewApp creates it; or 004's.
                var app = product ? new global::DRARINIX.App(initializer) : new BelriVo.Core.UI.App(initializer);
                LoadApplication(app);
                return app;
            }
        }

        /// <summary>Registers what 003's and 008's AndroidInitializers register, as doubles (Android dialogs, provisioning, side menu).</summary>
        private sealed class TestAndroidInitializer : IPlatformInitializer
        {
            private readonly EntryAlertDouble _entryAlerts;
            private readonly EditorAlertDouble _editorAlert;
            private readonly bool _product;
            public TestAndroidInitializer(EntryAlertDouble entryAlerts, EditorAlertDouble editorAlert, bool product) { _entryAlerts = entryAlerts; _editorAlert = editorAlert; _product = product; }

            public void RegisterTypes(IUnityContainer container)
            {
                container.RegisterInstance<IEntryAlertService>(_entryAlerts);
                container.RegisterInstance<IEditorAlertService>(_editorAlert);
                if (!_product) return;
                // 008's: the product's Android services, answering empty (not started from outside, no SIM check to show).
                container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.SideMenu.ISideMenuService>());
                container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.Provisioning.IProvisioningFromExternalService>());
                container.RegisterInstance(AndroidServiceDouble.Create<global::DRARINIX.Utility.IFormsDeviceUtil>());
            }
        }

        private sealed class AssetFileLoader : IFileLoader
        {
            public string LoadEulaHtml() => $"<html><!-- version: {EulaVersion} --><body>EULA</body></html>";
            public string LoadAnalyticsHtml() => "<html><!-- version: 2 --></html>";
            public string LoadAdIDHtml() => null;
            public string LoadOpenSourceLicenseText(OssLicenseType type = OssLicenseType.Common) => "licenses";
        }

        public sealed class ApplicationCloserDouble : IApplicationCloser
        {
            public List<bool> Calls { get; } = new List<bool>();
            public void CloseApplication(bool closeMainWindow = true) => Calls.Add(closeMainWindow);
        }

        public sealed class BatteryOptimizationsDouble : IIgnoringBatteryOptimizations
        {
            public bool Ignoring { get; set; } = true;
            public bool IsIgnoringBatteryOptimizations() => Ignoring;
            public void ShowIgnoringBatteryOptimizations() { }
            public void ShowIgnoringBatteryOptimizationsFromOutside() { }
            public string GetIgnoringBatteryOptimizationsFromOutsideAlertTitle() => "";
            public string GetIgnoringBatteryOptimizationsFromOutsideAlertMessage() => "";
            public void ShowIgnoringBatteryOptimizationsNotification() { }
            public string GetIgnoringBatteryOptimizationsNotificationTitle() => "";
            public string GetIgnoringBatteryOptimizationsNotificationMessage() => "";
            public Prism.Events.SubscriptionToken Subscribe(Action<bool> action) => null;
            public void FinishActivity(bool result) { }
        }

        /// <summary>003's executor runs protocol tasks against the mail server; this one records them and runs none.</summary>
        public sealed class ProtocolTaskExecutorDouble : BelriVo.Core.Protocol.IProtocolTaskExecutor
        {
            public ConcurrentQueue<BelriVo.Core.Protocol.ProtocolTask> Started { get; } = new ConcurrentQueue<BelriVo.Core.Protocol.ProtocolTask>();
            public Tuple<Task, string> ExecuteAsync(BelriVo.Core.Protocol.ProtocolTask protocolTask)
            {
                Started.Enqueue(protocolTask);
                return Tuple.Create(Task.CompletedTask, "");
            }
        }

        /// <summary>The Android entry dialog: answers with the texts queued, OK for each, then Cancel.</summary>
        public sealed class EntryAlertDouble : IEntryAlertService
        {
            public ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();
            public int Shown;

            public Task<EntryAlertArguments.ActionResult> DisplayAsync(Page page, EntryAlertArguments arguments)
            {
                Shown++;
                return Task.FromResult(Answers.TryDequeue(out var text)
                    ? new EntryAlertArguments.ActionResult(text, EntryAlertArguments.ActionCode.Positive)
                    : new EntryAlertArguments.ActionResult(null, EntryAlertArguments.ActionCode.Negative));
            }
        }

        /// <summary>An Android service that does nothing and answers empty: "", 0, false, empty lists, completed tasks.</summary>
        public class AndroidServiceDouble : DispatchProxy
        {
            public static T Create<T>() => DispatchProxy.Create<T, AndroidServiceDouble>();

            protected override object Invoke(MethodInfo method, object[] args) => Empty(method.ReturnType);

            private static object Empty(Type type)
            {
                if (type == typeof(void)) return null;
                if (type == typeof(Task)) return Task.CompletedTask;
                if (type == typeof(string)) return "";
                if (type.IsValueType) return Activator.CreateInstance(type);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var result = type.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result).Invoke(null, new[] { Empty(result) });
                }
                if (type.IsGenericType && typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
                    return Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]));
                return null;
            }
        }

        /// <summary>The Android editor dialog: shown (recorded); the test presses its buttons.</summary>
        public sealed class EditorAlertDouble : IEditorAlertService
        {
            public (string Text, EditorAlertAction Accept) Shown { get; private set; }
            public void Show(string title, string message, EditorAlertAction accept, EditorAlertAction cancel, int? maxLength, string hintText) =>
                Shown = (message, accept);
        }
    }

    /// <summary>004's App alone, with the core's registrations: for 004's own start chain (BelriVoNavigationHandler),
    /// which the product replaces with DrarinixNavigationHandler.</summary>
    public sealed class CoreUiEnvironment : UiEnvironment
    {
        public CoreUiEnvironment() : base(product: false) { }
    }
}
